/*
 * Boots the application as a singleton component. Awake publishes the instance, resets the shared
 * data and style stores, creates the camera and world managers and a camera tagged MainCamera,
 * then calls InitApp. The Start coroutine then reads config.json, styles.json and data.json from
 * the streaming assets folder. It creates each configured module in turn and waits for its Setup,
 * and only after the last one runs StartApp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlsaRa;
using Talvibex;
using UnityEngine;

public abstract class BaseApplication : MonoBehaviour
{
    private static BaseApplication sInstance;

    public Canvas MainCanvas;

    public MenuManager MenuMgr;

    public CameraManager CameraMgr;

    public CoordSystem CoordSystem;

    public WorldManager WorldMng;

    private List<IModule> mModules = new List<IModule>();

    public static BaseApplication GetInstance()
    {
        return sInstance;
    }

    public static bool GetModule<T>(out T pModule)
    {
        // Gives the first module assignable to T, in creation order; a module is listed as soon as
        // it is created, before its Setup has finished.
        pModule = sInstance.mModules.OfType<T>().FirstOrDefault();
        return pModule != null;
    }

    protected abstract void InitApp();

    protected abstract IEnumerator StartApp();

    private void Awake()
    {
        sInstance = this;
        DataManager.sInstance = new DataManager();
        Style.sStyles.Clear();
        CameraMgr = new CameraManager();
        WorldMng = new WorldManager();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        InitApp();
    }

    private IEnumerator Start()
    {
        string lFolder = Application.streamingAssetsPath;
        Config.Load(Path.Combine(lFolder, "config.json"));
        CoordSystem = new CoordSystem();
        Style.LoadStyleFromModule(Path.Combine(lFolder, "styles.json"));
        yield return DataManager.GetInstance().LoadFileFromModule(Path.Combine(lFolder, "data.json"), Config.Language);
        foreach (string lTypeName in Config.Modules)
        {
            IModule lModule = (IModule)new GameObject(lTypeName).AddComponent(Type.GetType(lTypeName));
            mModules.Add(lModule);
            yield return lModule.Setup(Style.GetStyle(lTypeName), DataManager.GetInstance().Nodes, Config.Language);
        }
        yield return StartApp();
    }
}
