using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENNOVIA.RemoteAssets;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;
using Xunit;

public class CrossPromotionTests : EngineTest
{
    /// <summary>
    /// Folder of bundle files, one per "kind_app.lang" name.
    /// </summary>
    private readonly string content;

    public CrossPromotionTests()
    {
        content = Path.Combine(dataPath, "content");
        Directory.CreateDirectory(content);
        foreach (var bundle in new[] { "icon_puzzle.en", "banner_puzzle.en", "banner_puzzle.ru", "icon_racer.en", "banner_racer.en" })
        {
            // "icon_puzzle.en".Split('_', '.') gives ["icon", "puzzle", "en"], so that file holds
            // "puzzle\n".
            File.WriteAllText(Path.Combine(content, bundle), bundle.Split('_', '.')[1] + "\n");
        }
        CrossBundleManager.GetInstance().contentUri = "file://" + content;
    }

    /// <summary>
    /// Collects the icons raised by one RunDownloader call within two seconds of engine time, then
    /// unsubscribes so later runs don't add to this list.
    /// </summary>
    private List<PromoIconOriginal> RunIcons(CrossLoadingSequence sequence, MageAppUILang lang, int places)
    {
        var icons = new List<PromoIconOriginal>();
        sequence.DownloadedIconEvent += icons.Add;
        sequence.RunDownloader(lang, places);
        EngineHost.Run(2f);
        sequence.DownloadedIconEvent -= icons.Add;
        return icons;
    }

    [Fact]
    public void The_icon_sequence_loads_icons_one_after_another_then_their_banners()
    {
        var sequence = new GameObject("CrossPromo").AddComponent<CrossLoadingSequence>();
        // Icons arrive as puzzle then racer, each with its banner attached. Loaded objects are
        // named "Icon_<tag>_<lang>" and "Banner_<tag>_<lang>".
        var icons = RunIcons(sequence, MageAppUILang.en, 5);
        Assert.Equal(new[] { "puzzle", "racer" }, icons.Select(icon => icon.appTag));
        Assert.Equal(new[] { "puzzle", "racer" }, icons.Select(icon => icon.banner.appTag));
        Assert.NotNull(GameObject.Find("Icon_puzzle_en"));
        Assert.NotNull(GameObject.Find("Banner_racer_en"));

        // A second run for a language already loaded yields nothing, and so does a run with zero
        // places. Only ClearLangData lets the language load again, and then places caps the run at
        // one icon.
        Assert.Empty(RunIcons(sequence, MageAppUILang.en, 5));
        Assert.Empty(RunIcons(sequence, MageAppUILang.ru, 0));
        sequence.ClearLangData(MageAppUILang.en);
        Assert.Single(RunIcons(sequence, MageAppUILang.en, 1));

        // Clearing the language from inside the event handler ends the run after its first icon.
        // Once that handler is removed, a full run yields both apps again.
        sequence.ClearLangData(MageAppUILang.en);
        CrossLoadingSequence.IconDownloadEventHandler clear = icon => sequence.ClearLangData(MageAppUILang.en);
        sequence.DownloadedIconEvent += clear;
        Assert.Single(RunIcons(sequence, MageAppUILang.en, 5));
        sequence.DownloadedIconEvent -= clear;
        Assert.Equal(2, RunIcons(sequence, MageAppUILang.en, 5).Count);
    }

    [Fact]
    public void A_failed_download_or_a_bundle_without_its_asset_moves_on_to_the_next_app()
    {
        var sequence = new GameObject("CrossPromo").AddComponent<CrossLoadingSequence>();
        // A mismatched tag in puzzle's icon file, or a deleted file, makes the sequence skip
        // puzzle and still deliver racer. After the failed download, its "BundleLoader_<bundle>"
        // object is still in the scene.
        File.WriteAllText(Path.Combine(content, "icon_puzzle.en"), "other\n");
        Assert.Equal(new[] { "racer" }, RunIcons(sequence, MageAppUILang.en, 2).Select(icon => icon.appTag));

        sequence.ClearLangData(MageAppUILang.en);
        File.Delete(Path.Combine(content, "icon_puzzle.en"));
        Assert.Equal(new[] { "racer" }, RunIcons(sequence, MageAppUILang.en, 2).Select(icon => icon.appTag));
        Assert.NotNull(GameObject.Find("BundleLoader_icon_puzzle.en"));
    }

    private CrossInAppBannerLoader StartBannerLoader(MageAppUILang lang)
    {
        var loader = new GameObject("CrossPromo").AddComponent<CrossInAppBannerLoader>();
        // The banner loader takes its language from AppState, which is set here after the
        // component is added.
        AppState.instance.currentLang = lang;
        return loader;
    }

    [Fact]
    public void The_in_app_banner_loads_after_a_purchase_and_shows_once()
    {
        var loader = StartBannerLoader(MageAppUILang.en);
        // Run with an unknown product loads no banner. With "levels", nothing is ready right after
        // Prewarm. A later Run with "unlockAll" logs no second buy line, so only "levels" is
        // reported.
        loader.Run("unknown");
        loader.Prewarm();
        EngineHost.Run(1f);
        Assert.Null(GameObject.Find("Banner_puzzle_en"));

        loader.Run("levels");
        loader.Prewarm();
        Assert.Null(loader.RequestBanner());
        EngineHost.Run(1.2f);
        // After 1.2 seconds puzzle's banner is ready and racer's has not been loaded.
        Assert.Null(GameObject.Find("Banner_racer_en"));
        loader.Run("unlockAll");
        Assert.Single(logs, line => line.StartsWith("Analytics: banner.inapp. {action=buy"));
        Assert.Contains("Analytics: banner.inapp. {action=buy, product=levels}", logs);

        // RequestBanner returns one copy and logs the tag, the product and timer=1; the next
        // request returns null.
        var copy = loader.RequestBanner();
        Assert.NotNull(copy);
        Assert.Contains("Analytics: banner.inapp. {tag=puzzle, product=levels, timer=1}", logs);
        Assert.Null(loader.RequestBanner());

        // Destroying the copy and waiting 1.5 seconds unloads the loaded banner.
        Object.Destroy(copy.gameObject);
        EngineHost.Run(1.5f);
        Assert.Null(GameObject.Find("Banner_puzzle_en"));

        EngineHost.ClearScene();
        // A new loader after ClearScene reports display disabled, so the banner having been shown
        // outlives the scene.
        Assert.True(StartBannerLoader(MageAppUILang.en).BannerDisplayIsDisabled);
    }

    [Fact]
    public void The_in_app_banner_skips_failed_apps_reports_no_apps_and_follows_the_language()
    {
        // With puzzle's English banner missing, its loader object is gone after a second and
        // racer's banner loads instead.
        File.Delete(Path.Combine(content, "banner_puzzle.en"));
        var loader = StartBannerLoader(MageAppUILang.en);
        loader.Run("levels");
        EngineHost.Run(1f);
        Assert.Null(GameObject.Find("BundleLoader_banner_puzzle.en"));
        Assert.NotNull(GameObject.Find("Banner_racer_en"));

        // Changing AppState's language makes the loader fetch the banner in that language without
        // another Run.
        AppState.instance.currentLang = MageAppUILang.ru;
        EngineHost.Run(1f);
        Assert.NotNull(GameObject.Find("Banner_puzzle_ru"));

        // German has no bundles, so the loader ends with no banner and logs noApps along with the
        // product.
        AppState.instance.currentLang = MageAppUILang.de;
        loader.RequestBanner();
        EngineHost.Run(0.5f);
        Assert.Null(loader.RequestBanner());
        Assert.Contains("Analytics: banner.inapp. {action=noApps, product=levels}", logs);
    }
}
