/*
 * Loads a JSON TextAsset from Resources and deserializes it into T with JsonUtility. An empty path
 * logs a warning and returns null. Any failure, including a missing asset whose text cannot be
 * read, is replaced by an exception with a fixed message.
 */
using System;
using UnityEngine;

public static class ConfigManagerByJson
{
    public static T AnalysisJson<T>(string jsonPath) where T : class
    {
        if (string.IsNullOrEmpty(jsonPath))
        {
            Debug.LogWarning("jsonPath IsNullOrEmpty");
            return null;
        }

        T obj = null;

        try
        {
            TextAsset text = Resources.Load<TextAsset>(jsonPath);
            obj = JsonUtility.FromJson<T>(text.text);
        }
        catch
        {
            throw new Exception("JSon解析出错！ConfigManagerByJson/AnalysisJson");
        }

        return obj;
    }
}
