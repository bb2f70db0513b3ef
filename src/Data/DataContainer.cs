using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game data of type T, loaded once from Resources/Data.bytes through DataBuilder, with every
/// saved record restored. The cache is dropped when the app restarts (Engine.Resetting).
/// </summary>
public static class DataContainer<T> where T : class
{
    static T data;

    static DataContainer()
    {
        Engine.Resetting += () => data = null;
    }

    public static T Data
    {
        get
        {
            if (data == null)
                data = (T)DataContainer.Load(typeof(T));
            return data;
        }
    }
}

public static class DataContainer
{
    public static global::Data.Root Data
    {
        get { return DataContainer<global::Data.Root>.Data; }
    }

    public static object Load(Type type)
    {
        TextAsset asset = Resources.Load<TextAsset>("Data");
        object result;
        using (MemoryStream stream = new MemoryStream(asset.bytes))
        {
            result = new DataBuilder().Deserialize(stream, null, type);
        }

        global::Data.Root root = result as global::Data.Root;
        if (root != null)
            root.LoadContext();

        return result;
    }
}
