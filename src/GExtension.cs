using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class GExtension {

    private static Plane[] ThePlanes;
    private static StringBuilder mBuilder;
    private static Transform CameraTF;


    /// <summary>
    /// Reuses the caller's builder through ref, and creates one on first call. Setting Length to 0
    /// drops the old text but keeps the builder's capacity.
    /// </summary>
    public static string Append(this string target, ref StringBuilder builder, params string[] args) {
        if (builder == null) {
            builder = new StringBuilder(target);
        } else {
            builder.Length = 0;
            builder.Append(target);
        }
        int max = args.Length;
        for (int i = 0; i < max; ++i) {
            builder.Append(args[i]);
        }
        return builder.ToString();

    }

    /// <summary>
    /// One static builder serves every call, so calls must not overlap across threads. The returned
    /// string is a separate copy, so the next call does not change it.
    /// </summary>
    public static string Append(this string target, params string[] args) {
        if (mBuilder == null) {
            mBuilder = new StringBuilder();
        }
        mBuilder.Length = 0;
        mBuilder.Append(target);
        int max = args.Length;
        for (int i = 0; i < max; ++i) {
            mBuilder.Append(args[i]);
        }
        return mBuilder.ToString();
    }
    public static string SetTextColor(this string target, string _colorId) {
        // "Hi".SetTextColor("ff0000") gives "<color=#ff0000>Hi</color>". The id is written without
        // the leading #.
        return "<color=#".Append(_colorId, ">", target, "</color>");
    }

    #region Array
    /// <summary>
    /// 将数组元素置为null
    /// 如果是基本类型值为0
    /// </summary>
    /// <param name="target"></param>
    public static void Clean(this System.Array target) {
        // A null or empty array is left as it is.
        int length = target != null ? target.Length : 0;
        if (length > 0) {
            System.Array.Clear(target, 0, length);
        }
    }
    /// <summary>
    /// remove first
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    public static T Shift<T>(this List<T> target) {
        // An empty list gives default(T), the same as a stored default element, so check Count
        // first if the two must be told apart.
        if (target.Count == 0) {
            return default(T);
        }
        T returnvalue = target[0];
        target.RemoveAt(0);
        return returnvalue;
    }
    /// <summary>
    /// add first
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="element"></param>
    public static T Unshift<T>(this List<T> target, object element) {
        // The element is cast to T, so a value of another type throws InvalidCastException before
        // anything is inserted.
        target.Insert(0, (T)element);
        return (T)element;
    }
    /// <summary>
    /// remove last
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    public static T Pop<T>(this List<T> target) {
        int i = target.Count - 1;
        if (i < 0) {
            return default(T);
        }
        T value = target[i];
        target.RemoveAt(i);
        return value;
    }

    /// <summary>
    /// 唯一添加
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="element"></param>
    public static void UniqueAdd<T>(this List<T> target, T element) {
        // Contains scans the whole list, so each call costs time in proportion to Count.
        if (!target.Contains(element)) {
            target.Add(element);
        }
    }

    /// <summary>
    /// 剪切
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="start"></param>
    /// <param name="count"></param>
    public static List<T> Splice<T>(this List<T> target, int start, int count) {
        // An empty list gives null rather than an empty list.
        if (target.Count == 0) {
            return null;
        }
        int maxCount = start + count;
        int len = 0;
        List<T> list = new List<T>();
        for (int i = start; i < maxCount; ++i) {
            if (i > start && start >= target.Count) {
                break;
            }
            // Each pass removes the element at start, so the following elements shift into that
            // slot. For [a,b,c,d], Splice(1,2) returns [b,c] and leaves [a,d]. If start is at or
            // past the end, the last element is taken instead, once.
            len = start >= target.Count ? (target.Count - 1) : start;
            len = Mathf.Max(len, 0);
            list.Add(target[len]);
            target.RemoveAt(len);
            if (target.Count == 0) {
                break;
            }
        }
        return list;
    }
    /// <summary>
    /// 根据指定符号，拼接字符串
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static string ToStringBy<T>(this List<T> target, string separator) {
        int size = target.Count;
        StringBuilder sb = new StringBuilder(string.Empty);
        // The separator goes only between elements, so [1,2,3] with "," gives "1,2,3". A null
        // element throws on ToString.
        for (int i = 0; i < size; ++i) {
            sb.Append(target[i].ToString());
            if (i < size - 1) {
                sb.Append(separator);
            }
        }
        return sb.ToString();
    }
    public static string ToStringBy<T>(this T[] target, string separator) {
        int size = target.Length;
        StringBuilder sb = new StringBuilder(string.Empty);
        for (int i = 0; i < size; ++i) {
            sb.Append(target[i].ToString());
            if (i < size - 1) {
                sb.Append(separator);
            }
        }
        return sb.ToString();
    }
    #endregion



    /// <summary>
    /// 判断当前物体是否接近(距离)
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    public static bool CheckDistance(this Vector3 from, Vector3 to, float distance) {
        return Vector3.Distance(from, to) <= distance;
    }
    /// <summary>
    /// 获取物体移动一段距离的位置
    /// </summary>
    /// <param name="target"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static Vector3 RandomPosition(this Vector3 target, float min, float max) {
        // Each axis gets its own offset between min and max, so the point falls in a box around
        // target, not on a sphere.
        return target + new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
    }
    public static Vector3 Copy(this Vector3 target, float offsetX = 0, float offsetY = 0, float offsetZ = 0) {
        return new Vector3(target.x + offsetX, target.y + offsetY, target.z + offsetZ);
    }
    /// <summary>
    /// 用于动态转动目标朝向某一位置，默认Y轴不能动
    /// </summary>
    /// <param name="target"></param>
    /// <param name="faceTo"></param>
    /// <param name="deltaTimeScale"></param>
    /// <param name="isLockY"></param>
    public static bool UpdateLookAt(this Transform target, Vector3 faceTo, int deltaTimeScale = 180, bool isLockY = true) {
        // Keeps the rotation from before LookAt, because LookAt snaps at once. The turn is then
        // rate-limited from this value.
        Quaternion q = target.localRotation;
        target.LookAt(faceTo);
        // With isLockY, pitch (x) is zeroed, so the object only turns around y and keeps its roll.
        Quaternion nq = isLockY ? Quaternion.Euler(new Vector3(0, target.localRotation.eulerAngles.y, target.localRotation.eulerAngles.z)) : target.localRotation;
        // deltaTimeScale is degrees per second. With 180 at 60 fps, the object turns at most 3
        // degrees per frame.
        target.localRotation = Quaternion.RotateTowards(q, nq, deltaTimeScale * Time.deltaTime);
        float d = Quaternion.Angle(nq, target.localRotation);
        // True once within 1 degree of the goal, which callers can use as an "arrived" flag.
        return d <= 1f;
    }


    public static void ForwardTo(this Transform target, Vector3 pos, bool IgnoreY = false) {
        float offsetY = IgnoreY ? (0) : target.position.y - pos.y;
        // The vector is this position minus pos, so forward points away from pos.
        target.forward = new Vector3(target.position.x - pos.x, offsetY, target.position.z - pos.z);
    }

    /// <summary>
    /// 设置所有子级
    /// </summary>
    /// <param name="target"></param>
    /// <param name="flag"></param>
    /// <param name="applySelf"></param>
    public static void SetAllChildrenActive(this Transform target, bool flag, bool applySelf = true) {
        if (applySelf) {
            target.gameObject.SetActive(flag);
        }
        int maxCount = target.childCount;
        for (int i = 0; i < maxCount; ++i) {
            Transform child = target.GetChild(i);
            child.gameObject.SetActive(flag);
            // The recursive call uses applySelf = true, so every level below is set as well, not
            // just the direct children.
            child.SetAllChildrenActive(flag);
        }
    }
    /// <summary>
    /// 将当前物体按照X方向移动Offset距离，默认相对坐标
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offsetX"></param>
    /// <param name="space"></param>
    public static void TranslateX(this Transform target, float offsetX, Space space = Space.Self) {
        target.Translate(offsetX, 0, 0, space);
    }
    /// <summary>
    /// 将当前物体按照Y方向移动Offset距离，默认相对坐标
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offsetY"></param>
    /// <param name="space"></param>
    public static void TranslateY(this Transform target, float offsetY, Space space = Space.Self) {
        target.Translate(0, offsetY, 0, space);
    }
    /// <summary>
    /// 将当前物体按照Z方向移动Offset距离，默认相对坐标
    /// </summary>
    /// <param name="target"></param>
    /// <param name="offsetZ"></param>
    /// <param name="space"></param>
    public static void TranslateZ(this Transform target, float offsetZ, Space space = Space.Self) {
        target.Translate(0, 0, offsetZ, space);
    }

    public static Material GetMaterial(this GameObject target, ref Renderer renderer, bool isShareMat = false) {
        if (renderer == null) {
            renderer = target.transform.GetComponent<Renderer>();
        }
        // material makes a per-object copy on first use; sharedMaterial is the asset shared by
        // every renderer using it. The renderer found is written back through ref so later calls
        // skip GetComponent. With no renderer there is no material.
        return renderer == null ? null : isShareMat ? (renderer.sharedMaterial) : (renderer.material);
    }

    /// <summary>
    /// 获取物体指定属性
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="VT"></typeparam>
    /// <param name="target"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static object FPropertyGet<T, VT>(this GameObject target, string key) {
        // GetProperty returns null for an unknown name, so a wrong key throws
        // NullReferenceException here.
        return (VT)typeof(T).GetProperty(key).GetValue(target, null);
    }
    public static void FPropertySet<T>(this GameObject target, string key, object value) {
        typeof(T).GetProperty(key).SetValue(target, value, null);
    }


    /// <summary>
    /// 判断这个包围盒是否在相机内
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static bool IsCameraCanSee(this Bounds bounds, Camera camera) {
        // Planes are recalculated on every call, so a camera that has moved or changed settings is
        // handled.
        ThePlanes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(ThePlanes, bounds);
    }


    static UnityEngine.Ray RayForMainCamera;
    static Vector3 RayDirectionForMainCamera;
    static bool IsRayForMainCameraSet;
    public static bool CameraRay(this Camera target, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
        if (CameraTF == null) {
            CameraTF = Camera.main.transform;
        }
        // The ray is rebuilt only when the direction or the main camera's position differs from the
        // last call, so its origin is where the camera is now.
        if (!IsRayForMainCameraSet || RayDirectionForMainCamera != direction || RayForMainCamera.origin != CameraTF.position) {
            RayForMainCamera = new Ray(CameraTF.position, direction);
            RayDirectionForMainCamera = direction;
            IsRayForMainCameraSet = true;
        }
        return Physics.Raycast(RayForMainCamera, out hitInfo, distance, layerMask);
    }

    public static void Visible(this MonoBehaviour target, bool v) {
        // Unity's == also treats a destroyed object as null, so destroyed targets are skipped as
        // well.
        if (target != null) {
            target.gameObject.SetActive(v);
        }
    }
    public static void Visible(this Transform target, bool visibleValue) {
        if (target != null) {
            target.gameObject.SetActive(visibleValue);
        }
    }


    /// <summary>
    /// The receiver's value is not read; a new vector is returned.
    /// </summary>
    public static Vector3 New(this Vector3 target, float value = 0) {
        return Utils.V3(value, value, value);
    }

    public static Vector3 New(this Vector3 target, float x, float y, float z) {
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// 获取物体引用属性值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="to"></param>
    /// <param name="value"></param>
    public static void GetProperty<T>(this GameObject target, ref T to, T value) {
        // Only assigns value to the caller's variable; target is not read.
        to = value;
    }


    public static void Dispose(this GameObject target, bool isImmediate = true) {
        if (isImmediate) {
            // DestroyImmediate removes the object at once. Destroy waits until the end of the
            // current frame.
            Object.DestroyImmediate(target);
        } else {
            Object.Destroy(target);
        }
    }

    public static string ToLocalsLanguage(this string target, params string[] formats) {
        return Singletons<LocalsManager>.Instance.Language(target, formats);
    }
}
