/*
 * Static error-logging hook; Logger is null until set, as TO30Main.Awake does, so Error must not
 * be called before then.
 */
using BepInEx.Logging;

namespace TO30;

public static class TO30Log
{
    public static ManualLogSource Logger { get; set; }

    public static void Error(object data) => Logger.LogError(data);
}
