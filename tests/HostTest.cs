using System;
using System.Globalization;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>
/// What the host-driven tests share: each test starts the game at the Start scene on a fresh
/// data folder, in English with the invariant culture and the culture switch off (all put back
/// afterwards), and drives it with the host's commands.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    readonly CultureInfo uiCulture = CultureInfo.CurrentUICulture;

    protected HostTest()
    {
        // The language, the culture switch and the culture are static and outlive a scene, so each
        // test starts from English with the culture switch off.
        LocalizationManager.CurrentLanguage = "English";
        LocalizationManager.EnableChangingCultureInfo(false);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Host.Start(folder);
    }

    public virtual void Dispose()
    {
        LocalizationManager.CurrentLanguage = "English";
        LocalizationManager.EnableChangingCultureInfo(false);
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = uiCulture;
        Directory.Delete(folder, true);
    }

    protected static PersistentStorage Storage => GameManager.PersistentStorage;

    /// <summary>
    /// Runs the commands (each must succeed, no script may throw), then returns what the screen
    /// shows.
    /// </summary>
    protected static string Run(params string[] commands)
    {
        foreach (var command in commands)
            Assert.Equal("", Host.Execute(command));
        Assert.Empty(EngineHost.Exceptions);
        return Host.Execute("show");
    }

    /// <summary>
    /// The shown line of that object path, or null when it is not shown.
    /// </summary>
    protected static string Line(string show, string path)
    {
        return show.Split('\n').FirstOrDefault(l => l == path || l.StartsWith(path + " "));
    }
}
