/*
 * Drives the title scene through the shared GameTest helpers, where start loads it and
 * start(false) runs without internet. The tests check the play button, the loading overlay and the
 * more-games list, which is filled from the web into a local database with icons cached under
 * data. They also cover the store links, the privacy web view and form posting. Outcomes are read
 * from found objects, files on disk and printed lines such as OpenURL or [webview] entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void Play_shows_please_wait_and_loads_the_game_scene()
    {
        start(false);
        // The log text is held before clicking because the Canvas holding Main is gone once the
        // game scene loads.
        Text log = find("Canvas").GetComponent<Main>().logText;
        GameObject btnPlay = find("btnPlay");
        run("click btnPlay");
        Assert.Equal("Please wait.....", log.text);
        Assert.False(btnPlay.activeSelf);
        Assert.Null(find("Canvas"));
        Assert.NotNull(find("GameManager"));
    }

    [Fact]
    public void Loading_overlay_fills_the_camera_view_and_hides_once_the_interstitial_is_loaded()
    {
        start(false);
        Transform image = find("imgLoading").transform;
        wait(Program.step);
        // The overlay scales to 20 high and 20 × 1280 / 720 ≈ 35.56 wide. With the interstitial
        // loaded by the first step, Loading is already gone.
        Assert.Equal(new Vector3(20f / 720f * 1280f, 20f, 1f), image.localScale);
        Assert.Null(find("Loading"));
    }

    /// <summary>
    /// Destroys the interstitial as soon as it starts, so the overlay can only close through its
    /// timeout.
    /// </summary>
    class InterstitialNeverLoads : MonoBehaviour
    {
        void Start() => FindObjectOfType<AdManager>().destroyInterstitial();
    }

    [Fact]
    public void Loading_overlay_hides_after_5_seconds_without_an_interstitial()
    {
        start(false);
        new GameObject("test").AddComponent<InterstitialNeverLoads>();
        // Waiting 4.9 s keeps the overlay and 5.1 s removes it, bracketing the 5 s timeout.
        wait(4.9f);
        Assert.NotNull(find("Loading"));
        wait(0.2f);
        Assert.Null(find("Loading"));
    }

    [Fact]
    public void More_games_stores_the_other_games_with_their_icons_and_shows_a_button_each()
    {
        start();
        wait(1f);
        var db = find("MoreGames").GetComponent<DBHelper>();
        // Connecting, closing and reconnecting shows the stored links survive a reopen, returned
        // in the listed order.
        db.connectDB();
        db.closeDB();
        db.connectDB();
        Assert.Equal(new[] { "RaptorRun", "TrexTrail", "FossilDig" }, db.getLinkList().Select(l => l.getName()));
        db.closeDB();
        // Only games that have an icon get a PNG saved, and the button for the game without one
        // has no sprite.
        Assert.True(File.Exists(Path.Combine(data, "RaptorRun.png")));
        Assert.False(File.Exists(Path.Combine(data, "FossilDig.png")));
        var sprites = Object.FindObjectsOfType<BtnGameLinkController>().Select(b => b.GetComponent<Image>().sprite?.name);
        Assert.Equal(new[] { "RaptorRun", "TrexTrail", null }, sprites);
        Assert.Equal(149, find("btnGameLink(Clone)").GetComponent<Image>().sprite.texture.height);
        // With the list at its start, the left arrow is grey and the right one active.
        Assert.Equal("btn_arrow_left_grey", find("btnLeft").GetComponent<Image>().sprite.name);
        Assert.Equal("btn_arrow_right", find("btnRight").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void More_games_keeps_an_icon_already_on_disk()
    {
        // A 4×4 icon already on disk is neither overwritten nor replaced on the button.
        byte[] icon = new Texture2D(4, 4).EncodeToPNG();
        File.WriteAllBytes(Path.Combine(data, "RaptorRun.png"), icon);
        start();
        wait(1f);
        Assert.Equal(icon, File.ReadAllBytes(Path.Combine(data, "RaptorRun.png")));
        Assert.Equal(4, find("btnGameLink(Clone)").GetComponent<Image>().sprite.texture.width);
    }

    [Fact]
    public void More_games_is_hidden_offline_or_without_other_games()
    {
        start(false);
        wait(1f);
        Assert.Null(find("MoreGames"));
        Assert.NotNull(find("btnPlay"));
        start();
        // Redirecting the list URL to the paid path before it loads also hides the panel.
        find("MoreGames").GetComponent<WebDBHelper>().androidUrl = url + "paid/" + Scenes.appName;
        wait(1f);
        Assert.Null(find("MoreGames"));
    }

    [Fact]
    public void Game_link_opens_its_market_page()
    {
        start();
        wait(1f);
        // The trailing 2 goes to run with the button name, and that click prints an OpenURL to the
        // chosen game's store page.
        run("click btnGameLink(Clone) 2");
        Assert.True(printed("OpenURL market://details?id=com.example.trextrail"));
    }

    [Fact]
    public void Arrows_slide_the_list_one_item_and_stop_at_the_ends()
    {
        start();
        wait(1f);
        Transform content = find("Content").transform;
        // Right clicks slide the content until it reaches 40, where further clicks leave it and
        // the arrow turns grey. Left clicks return it to 440 and grey the left arrow, with
        // positions compared to 2 decimals.
        foreach (float x in new[] { 190f, 40f, 40f })
        {
            run("click btnRight");
            wait(1f);
            Assert.Equal(x, content.position.x, 2);
        }
        Assert.Equal("btn_arrow_right_grey", find("btnRight").GetComponent<Image>().sprite.name);
        foreach (float x in new[] { 298f, 440f, 440f })
        {
            run("click btnLeft");
            wait(1f);
            Assert.Equal(x, content.position.x, 2);
        }
        Assert.Equal("btn_arrow_left_grey", find("btnLeft").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Ad_free_button_opens_the_paid_version()
    {
        start();
        wait(1f);
        run("click btnAdFree");
        Assert.True(printed("OpenURL market://details?id=com.example.dinohunt.paid"));
    }

    [Fact]
    public void Privacy_page_opens_in_the_web_view_and_closes()
    {
        start(false);
        wait(Program.step);
        // Opening the policy shows the panel and close button and hides the link; closing reverses
        // this and removes the web view object.
        run("click privacyPolicy");
        Assert.True(printed("[webview] load http://www.studio.example/privacy.php"));
        Assert.NotNull(find("panel"));
        Assert.NotNull(find("btnClose"));
        Assert.Null(find("privacyPolicy"));
        run("click btnClose");
        Assert.Null(find("panel"));
        Assert.Null(find("btnClose"));
        Assert.NotNull(find("privacyPolicy"));
        Assert.Null(find("WebViewObject"));
    }

    [Fact]
    public void Form_post_marks_the_download_done_on_success_only()
    {
        start();
        var web = new GameObject("web").AddComponent<WebDBHelper>();
        var fields = new Dictionary<string, string> { { "name", "RaptorRun" } };
        // A post to a missing page leaves isDownLoaded false, while one to an existing page sets
        // it.
        web.POST(url + "missing", fields);
        wait(Program.step);
        Assert.False(web.isDownLoaded());
        web.POST(url + "index.html", fields);
        wait(Program.step);
        Assert.True(web.isDownLoaded());
    }
}
