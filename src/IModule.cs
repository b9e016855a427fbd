using System.Collections;
using System.Collections.Generic;

public interface IModule
{
    IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr");

    void Activate();

    void Deactivate();

    bool SetMode(int pMode);

    void UpdateModule();

    void UpdateLanguage();
}
