/*
 * Renames a named NLog file target by replacing the target name inside its file name pattern, then
 * reconfigures existing loggers so they pick up the change. Nothing happens when there is no
 * configuration, no such target or an empty file name.
 */
using System;
using NLog; 
using NLog.Targets;

internal static class NLogExt
{
    public static void SetLogfileName(string sNameTgt, string sNameNew)
    {
        var     fileTarget  = LogManager.Configuration?.FindTargetByName<FileTarget>(sNameTgt);
        string  sFileName   = fileTarget?.FileName.ToString();
        if (!string.IsNullOrEmpty(sFileName))
        {
            fileTarget.FileName = sFileName.Replace(sNameTgt, sNameNew);
            LogManager.ReconfigExistingLoggers();
        }
    }
}
