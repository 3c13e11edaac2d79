/*
 * Declares shared delegate signatures for argument passing, asset and web loader completion and
 * progress, observer notices, scene readiness and color updates.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using UnityEngine;

public delegate object ArgsDelegate(ObjectArray args = null);

public delegate void AssetsLoaderDelegate(AssetsLoader param);

/// <summary>
/// The target is passed by ref, so a handler can replace the caller's instance and not only change
/// it.
/// </summary>
public delegate void ContainerIOCDelegate<InterfaceT>(ref InterfaceT target);

public delegate void ObjectDelegate(object param = null);

public delegate void ObserverNotify(INotice body = null);

public delegate void PrefabComponentReady(int sceneIndex);

public delegate void UpdateColor(Color value);

public delegate void WWWLoaderDone(IWWWLoader target);

public delegate void WWWLoaderProgress(float progress);
