using System.Collections;
using System.Collections.Generic;

// A module of the application, created and set up from config.json; a module without modes or states keeps the empty defaults.
public interface IModule
{
    IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr");

    void Activate()
    {
    }

    void Deactivate()
    {
    }

    bool SetMode(int pMode)
    {
        return false;
    }

    void UpdateModule()
    {
    }

    void UpdateLanguage()
    {
    }
}
