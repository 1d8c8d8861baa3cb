/*
 * Holds one process-wide static flag that stays false until code sets it.
 */
using UnityEngine;

public static class HasLaunched
{
    public static bool hasLaunched;

}
