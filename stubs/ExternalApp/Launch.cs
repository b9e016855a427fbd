// Stand-in for the external program started by the ExternalApp button: it only says that it runs.
using UnityEngine;

public class Launch : MonoBehaviour
{
    public void Execute()
    {
        Debug.Log("External app launched");
    }
}
