/*
 * Serializable data shapes read with JsonUtility. SpreadUIData wraps a list of SpreadUINode
 * entries, each holding name strings and a sprite name. The JSON keys must match these field names
 * exactly.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class JsonAnalysis
{
    
}
[Serializable]
public class SpreadUIData
{
    /// <summary>
    /// JsonUtility fills this only from a JSON object that has a SpreadUIList key. A bare top-level
    /// array is not accepted.
    /// </summary>
    public List<SpreadUINode> SpreadUIList;
}
[Serializable]
public class SpreadUINode
{
    /// <summary>
    /// 节点名称
    /// </summary>
    public string Name;
    /// <summary>
    /// 解析需要的名称
    /// </summary>
    public string GlobalName;
    /// <summary>
    /// 解析出来后加载的路口名
    /// </summary>
    public string Packname;
    /// <summary>
    /// 贴图名称
    /// </summary>
    public string Sprite;
}
