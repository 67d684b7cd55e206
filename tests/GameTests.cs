/*
 * Plays the game scene through the shared GameTest helpers and checks its behaviour from the
 * outside: the HUD clock and score, ad calls reported as "[ad]" log lines, tap-to-move, creature
 * chase and kill ranges, player switching, enemy spawning and banner room. Each test starts with
 * play, passing false to run without internet or a platform to take another ad path. It then
 * drives the scene with run commands and simulated time via wait and kill, and asserts on found
 * objects, component fields or the captured output. Tests that move things wait at least one
 * Program.step before asserting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// Reads the displayed string of a named object's Text component, used here for the clock and
    /// score labels.
    /// </summary>
    static string text(string name) => find(name).GetComponent<Text>().text;

    [Fact]
    public void Hud_counts_time_and_score_and_pause_stops_the_clock()
    {
        play();
        wait(1.5f);
        // After 1.5 s of play the clock reads 00:02. It still reads 00:02 after the 5 s paused
        // below, and one more unpaused second brings it to 00:03, so time spent paused is never
        // counted.
        Assert.Equal("00:02", text("textTimeLeft"));
        Assert.Equal("Score : 0", text("textScore"));
        // Clicking Pause swaps it for the play button, and clicking play swaps back, which is why
        // each clicked button is no longer found.
        run("click Pause");
        Assert.Null(find("Pause"));
        wait(5f);
        Assert.Equal("00:02", text("textTimeLeft"));
        run("click play");
        Assert.Null(find("play"));
        wait(1f);
        Assert.Equal("00:03", text("textTimeLeft"));
    }

    [Fact]
    public void Ads_start_with_the_game_scene_and_follow_the_android_networks()
    {
        play();
        Assert.True(printed("[ad] AdMob interstitial"));
        // Nine kills print no video line but the tenth does, so on the default platform the video
        // follows the kill count; suspend and resume are then forwarded as pause and resume lines.
        kill(9);
        Assert.False(printed("[ad] Unity Ads video"));
        kill(1);
        Assert.True(printed("[ad] Unity Ads video"));
        run("suspend");
        run("resume");
        Assert.True(printed("[ad] Vungle paused"));
        Assert.True(printed("[ad] Vungle resumed"));
    }

    [Fact]
    public void Ads_follow_the_downloaded_sequence_every_killCnt_kills_elsewhere()
    {
        // On iPhone the rewarded video is ready at start, and the video line appears after four
        // kills in total but not after one.
        play(true, RuntimePlatform.IPhonePlayer);
        Assert.True(Object.FindObjectOfType<AdManager>().isRewardedVideoReady());
        kill(1);
        Assert.False(printed("[ad] Vungle video"));
        kill(3);
        Assert.True(printed("[ad] Vungle video"));
    }

    [Fact]
    public void No_ads_during_play_without_internet()
    {
        play(false);
        // Twelve kills score 1200, 100 each as in the chase test, yet without internet no video
        // network line is printed.
        kill(12);
        Assert.Equal("Score : 1200", text("textScore"));
        Assert.DoesNotContain("[ad] Unity", output.ToString());
    }

    [Fact]
    public void Banner_top_or_bottom_hides_shows_and_is_destroyed()
    {
        play(false);
        // Each method is called by name through run; the two TapJoy queries print their results,
        // checked below.
        foreach (string call in new[] { "RequestBanner true", "setBannerViewInvisible true", "setBannerViewInvisible false", "RequestBanner false", "destroyBanner", "setTapJoy", "isTapJoyStarted", "isTapJoyConnected" })
        {
            run("call AdManager " + call);
        }
        string[] lines = { "[ad] AdMob banner Top", "[ad] AdMob banner hidden", "[ad] AdMob banner shown", "[ad] AdMob banner BottomRight", "[ad] AdMob banner destroyed" };
        // Filtering the output to banner lines and comparing the whole sequence checks their order
        // and that no extra banner line appears: true requests the top position and false the
        // bottom right.
        Assert.Equal(lines, output.ToString().Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith("[ad] AdMob banner")));
        Assert.True(printed("isTapJoyStarted: True"));
        Assert.True(printed("isTapJoyConnected: False"));
    }

    [Fact]
    public void Tap_on_the_floor_moves_and_turns_the_player_and_a_tap_off_it_changes_nothing()
    {
        play(false);
        run("tap 700 360");
        wait(1f);
        // A tap at 700,360 moves the player along +x and turns it to face +x; after one second it
        // stands at 60/36 ≈ 1.667.
        Assert.Equal(new Vector3(60f / 36f, 0f, 0f), player.transform.position);
        Assert.Equal(new Vector3(1f, 0f, 0f), player.transform.rotation * Vector3.forward);
        // Moving the player far off and waiting a step makes the tap at 1280,360 land off the
        // floor, so the player stays and its destination keeps the earlier value.
        player.transform.position = new Vector3(45f, 0f, 0f);
        wait(Program.step);
        run("tap 1280 360");
        wait(1f);
        Assert.Equal(new Vector3(45f, 0f, 0f), player.transform.position);
        Assert.Equal(new Vector3(60f / 36f, 0f, 0f), player.destination);
    }

    [Fact]
    public void A_flying_player_keeps_its_height_and_looks_at_its_last_height()
    {
        play(false);
        run("click btnDino4");
        dino_cs ptera = player;
        Assert.IsType<ptera_cs>(ptera);
        // Placing the flyer at height 8 and setting its altitude lets the tap set a destination
        // with y 0. The flyer still keeps y 8 while facing and moving one unit along +z in a
        // second.
        ptera.transform.position = new Vector3(0f, 8f, 0f);
        ptera.setAltitude(8f);
        ptera.destination = new Vector3(0f, 8f, 0f);
        wait(Program.step);
        run("tap 640 396");
        Assert.Equal(0f, ptera.destination.y);
        Assert.Equal(new Vector3(0f, 0f, 1f), ptera.characterTargetRotation * Vector3.forward);
        wait(1f);
        Assert.Equal(new Vector3(0f, 8f, 1f), ptera.transform.position);
    }

    [Fact]
    public void A_creature_within_20_chases_the_player_and_dies_within_3()
    {
        play(false);
        dino_cs prey = creatures("Dino1")[0];
        // At 15 units, inside the 20-unit chase range, the creature closes in and dies within 3 s.
        // It is retagged Finish, adds 100 points and drops the enemy count from 50 to 49, and its
        // object is gone 20 s later.
        place(prey, 15f, 0f);
        wait(3f);
        Assert.True(prey.isDead);
        Assert.Equal("Finish", prey.tag);
        Assert.Equal("Score : 100", text("textScore"));
        Assert.Equal(49, Object.FindObjectOfType<EnemyManager>().GetEnemyCnt());
        wait(20f);
        Assert.DoesNotContain(prey, Object.FindObjectsOfType<dino_cs>());
    }

    [Fact]
    public void Kill_range_is_3_and_5_for_Dino2_and_counts_once()
    {
        play(false);
        dino_cs dime = creatures("Dino1")[0], steg = creatures("Dino2")[0];
        // Zero walk speed holds both in place. At 4 units only Dino2 dies (range 5), and Dino1
        // needs 2.9 (under 3). A score of 200 shows steg counted once though it lies dead for both
        // seconds.
        dime.walkSpeed = steg.walkSpeed = 0f;
        place(dime, 4f, 0f);
        place(steg, 0f, 4f);
        wait(1f);
        Assert.False(dime.isDead);
        Assert.True(steg.isDead);
        place(dime, 2.9f, 0f);
        wait(1f);
        Assert.True(dime.isDead);
        Assert.Equal("Score : 200", text("textScore"));
    }

    [Fact]
    public void Creatures_between_20_and_30_wait_and_those_beyond_30_close_in()
    {
        play(false);
        dino_cs waiting = creatures("Dino1")[0], far = creatures("Dino3")[0];
        // Dino1 at 25 stays put, while Dino3 at 35 moves 3 units toward the player in 0.5 s; z is
        // compared to 3 decimal places.
        place(waiting, 25f, 0f);
        place(far, 0f, 35f);
        wait(0.5f);
        Assert.Equal(new Vector3(25f, 0f, 0f), waiting.transform.position);
        Assert.Equal(32f, far.transform.position.z, 3);
    }

    [Fact]
    public void Touching_living_prey_attacks_only_while_playing()
    {
        play(false);
        // Contact at 1.5 units sets the attack flag for one step only; after Pause the same
        // contact no longer sets it.
        Animator anim = player.anim;
        place(creatures("Dino1")[0], 1.5f, 0f);
        wait(Program.step);
        Assert.True(anim.GetBool("attack"));
        wait(Program.step);
        Assert.False(anim.GetBool("attack"));
        run("click Pause");
        place(creatures("Dino1")[0], 1.5f, 0f);
        wait(Program.step);
        Assert.False(anim.GetBool("attack"));
    }

    [Fact]
    public void Water_slows_the_animation_until_the_creature_leaves_it()
    {
        play(false);
        // Standing at the water's position sets animation speed 0.75, and returning to the origin
        // restores 1.
        player.transform.position = find("Water").transform.position;
        wait(Program.step);
        Assert.Equal(0.75f, player.anim.speed);
        player.transform.position = Vector3.zero;
        wait(Program.step);
        Assert.Equal(1f, player.anim.speed);
    }

    [Fact]
    public void A_dino_button_makes_a_creature_of_its_type_the_player_and_the_camera_follows_it()
    {
        play(false);
        dino_cs dime = player;
        // The button hands control to a Dino2 creature, and the old player goes back to AI with
        // tag Dino1. The camera sits 20 above the new player, and only the second selection marker
        // has alpha 100.
        run("click btnDino2");
        wait(Program.step);
        Assert.IsType<steg_cs>(player);
        Assert.False(player.AI);
        Assert.True(dime.AI);
        Assert.Equal("Dino1", dime.tag);
        Assert.Equal(player.transform.position + new Vector3(0f, 20f, 0f), Camera.main.transform.position);
        Assert.Equal(new[] { 0f, 100f, 0f, 0f }, Enumerable.Range(1, 4).Select(i => find("btnDino" + i + "Sel").GetComponent<Image>().color.a));
    }

    [Fact]
    public void A_dino_button_of_a_type_with_none_left_changes_nothing()
    {
        play(false);
        dino_cs dime = player;
        // With every Dino3 destroyed, clicking its button keeps the same player under manual
        // control.
        foreach (dino_cs comp in creatures("Dino3"))
        {
            Object.Destroy(comp.gameObject);
        }
        run("click btnDino3");
        Assert.Same(dime, player);
        Assert.False(dime.AI);
    }

    [Fact]
    public void Fifty_enemies_spawn_at_the_spawn_points_and_one_more_every_spawnTime_while_under_50()
    {
        play(false);
        var enemies = Object.FindObjectOfType<EnemyManager>();
        // Fifty AI creatures start, each on a spawn point; one kill drops the count to 49 and one
        // spawnTime refills it to 50.
        Assert.Equal(50, Object.FindObjectsOfType<dino_cs>().Count(d => d.AI));
        Assert.All(Object.FindObjectsOfType<dino_cs>().Where(d => d.AI), d => Assert.Contains(d.transform.position, enemies.spawnPoints.Select(p => p.position)));
        kill(1);
        Assert.Equal(49, enemies.GetEnemyCnt());
        wait(enemies.spawnTime);
        Assert.Equal(50, enemies.GetEnemyCnt());
    }

    [Fact]
    public void Banner_room_moves_the_hud_and_buttons_down()
    {
        play(false);
        // setBgTop 50 shifts each listed HUD label, button and background down by exactly 50.
        string[] names = { "textScore", "textTimeLeft", "btnDino1", "btnDino4Sel", "bgDinoBtns", "Pause" };
        float[] before = names.Select(n => find(n).transform.position.y).ToArray();
        run("call GameManager setBgTop 50");
        Assert.Equal(before.Select(y => y - 50f), names.Select(n => find(n).transform.position.y));
    }
}
