using UnityEngine;

/// <summary>
/// 广告平台提供的玩家性别信息，一般都是通过SDK或者平台提供的接口自动获取，如果没有或者调用失败则是`UNKNOW`。
/// </summary>
public enum Gender
{
    /// <summary>
    /// 未知
    /// </summary>
    UNKNOW = 0,
    /// <summary>
    /// 男
    /// </summary>
    MALE = 1,
    /// <summary>
    /// 女
    /// </summary>
    FEMALE = 2
}
