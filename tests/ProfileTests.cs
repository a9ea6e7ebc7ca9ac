/*
 * Tests profile handling: creation through the first-start dialog, saving to Profiles.data and
 * reading it back after a restart, the profile manager window, stored progress, a file of another
 * revision, copies, edit-mode calls and refused names. DialogTest adds helpers that click and draw
 * the next frame, type into the drawn text field, and read the manager's list as one string. Tests
 * that restart show which Profiles calls reached the file and which stayed in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Menu tests that use the dialogs.
/// </summary>
public abstract class DialogTest : MenuTest
{
    /// <summary>
    /// Clicks the control and runs the frame that draws what it opened.
    /// </summary>
    protected static void Press(string textOrTooltip)
    {
        ClickOn(textOrTooltip);
        EngineHost.Frame();
    }

    protected static void TypeInField(string text)
    {
        // The first drawn text field is clicked to focus it before typing, and two frames let the
        // typed text be drawn.
        Rect r = EngineHost.Drawn.Find(c => c.Kind == "TextField").Rect;
        Click(r.center.x, r.center.y);
        EngineHost.Type(text);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// The rows of the list on screen, "on" after the chosen one's text.
    /// </summary>
    protected static string Rows()
    {
        // Toggles with empty text are not rows and are skipped. With Tester selected and Bob
        // highlighted, this gives "Tester (selected), Bob on".
        return string.Join(", ", EngineHost.Drawn.Where(c => c.Kind == "Toggle" && c.Text != "")
            .Select(c => c.Value == "on" ? c.Text + " on" : c.Text));
    }
}

public class ProfileTests : DialogTest
{
    [Fact]
    public void FirstStartCreatesTheProfileAfterShowingWhyANameIsRefused()
    {
        Start(1);
        // Without a profile, Start opens the new-profile dialog. OK with an empty name is refused
        // with a message, and a valid name is then typed.
        Press("Start");
        Press("OK");
        Find("Invalid profile name");
        Press("OK");
        Find("New Profile");
        TypeInField("Ann");
        Press("OK");
        EngineHost.Frames(40);
        Find("Settings");
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "New Profile" || c.Text == "Cancel");
        Assert.Equal("Ann", Profiles.SelectedProfile.Name);
        // A new profile has level 2 unlocked but not level 3, and starts with a pickup count of 6.
        Assert.True(Profiles.IsLevelUnlocked(2));
        Assert.False(Profiles.IsLevelUnlocked(3));
        Assert.Equal(6, Profiles.SelectedProfile.PickupFoundCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheNextStartReadsTheProfilesAndTheSelectionBack()
    {
        Start(1);
        // Passing true selects each new profile, so Bob, created last, is the selection read back
        // after the restart. The list keeps the order of creation.
        Profiles.CreateProfile("Ann", true);
        Profiles.CreateProfile("Bob", true);
        Restart();
        Start(1);
        Press("Start");
        Find("Settings");
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "New Profile");
        Assert.Equal(new[] { "Ann", "Bob" }, Profiles.PlayerProfiles.Select(p => p.Name));
        Assert.Equal("Bob", Profiles.SelectedProfile.Name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheProfileManagerSelectsCreatesCopiesAndDeletes()
    {
        EnterMain();
        Press("Settings");
        Press("Manage Profiles");
        Assert.Equal("Tester (selected) on", Rows());
        Assert.DoesNotContain(EngineHost.Drawn, c => c.Text == "Manage Profiles");

        // New both selects and highlights the new profile, while Select moves the selection to the
        // highlighted row.
        Press("New");
        TypeInField("Bob");
        Press("OK");
        Assert.Equal("Tester, Bob (selected) on", Rows());
        Press("Tester");
        Press("Select");
        Assert.Equal("Tester (selected) on, Bob", Rows());

        Press("Bob");
        // A copy is highlighted but not selected. Delete acts on the highlighted row and asks
        // first; after Cid is removed the highlight returns to Tester. Deleting the selected
        // profile is refused.
        Press("Copy");
        Find("Cancel");
        TypeInField("Cid");
        Press("OK");
        Assert.Equal("Tester (selected), Bob, Cid on", Rows());
        Press("Delete");
        Press("No");
        Press("Delete");
        Find("Delete the profile 'Cid'?");
        Press("Yes");
        Assert.Equal("Tester (selected) on, Bob", Rows());
        Press("Delete");
        Press("Yes");
        Find("Can't delete the currently selected profile.");
        Press("OK");

        Press("Bob");
        Press("Select");
        Press("Close");
        Find("Manage Profiles");
        Assert.Equal(new[] { "Tester", "Bob" }, Profiles.PlayerProfiles.Select(p => p.Name));
        Assert.Equal("Bob", Profiles.SelectedProfile.Name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ProgressIsKeptWhereTheCodeSavesIt()
    {
        Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Ann", true);
        Guid pickup = Guid.NewGuid();
        // Best times keep the lowest, so 50, 60 and 40 seconds on level 3 leave 40. The
        // 1:02:03.456 on level 2 comes back as 1:02:03.450.
        Profiles.CompletedLevel(2, new TimeSpan(0, 1, 2, 3, 456));
        Profiles.CompletedLevel(3, TimeSpan.FromSeconds(50));
        Profiles.CompletedLevel(3, TimeSpan.FromSeconds(60));
        Profiles.CompletedLevel(3, TimeSpan.FromSeconds(40));
        Profiles.UnlockLevel(3);
        Profiles.PartsCollectedOnLevel(3, 2);
        Profiles.UseTimer(true);
        Profiles.ModulePickedUp("Standard:ModuleI", pickup);
        // These level 4 parts are counted in memory. After the restart, level 4 has no entry and
        // GetCollectedParts throws KeyNotFoundException, while level 3's parts are read back.
        Profiles.PartsCollectedOnLevel(4, 1);
        Assert.Equal(1, Profiles.GetCollectedParts(4).CollectedParts);

        Restart();
        Start(0);
        Profiles.Initialize();
        // Hundredths and hours are kept.
        Assert.Equal(new TimeSpan(0, 1, 2, 3, 450), Profiles.GetBestTime(2));
        Assert.Equal(TimeSpan.FromSeconds(40), Profiles.GetBestTime(3));
        Assert.True(Profiles.IsLevelUnlocked(3));
        Assert.False(Profiles.IsLevelCompleted(4));
        Assert.True(Profiles.UseTimer());
        Assert.True(Profiles.HasCollectedModule("Standard:ModuleI", pickup));
        Assert.False(Profiles.HasCollectedModule("Standard:ModuleI", Guid.NewGuid()));
        Assert.Contains(Profiles.GetAvailableModules(), m => m.ShipModule.Blueprint.Name == "ModuleI");
        Assert.Equal(2, Profiles.GetCollectedParts(3).CollectedParts);
        Assert.Throws<KeyNotFoundException>(() => Profiles.GetCollectedParts(4));
    }

    [Fact]
    public void AProfilesFileOfAnotherRevisionIsSetAside()
    {
        // The file starts with the four bytes of revision 5. Initialize sets it aside and starts
        // with no profiles, and the next save writes revision 6 in the same place.
        File.WriteAllBytes("Profiles.data", BitConverter.GetBytes(5));
        Start(0);
        Profiles.Initialize();
        Assert.Empty(Profiles.PlayerProfiles);
        Assert.Null(Profiles.SelectedProfile);
        Profiles.CreateProfile("Ann", true);
        Assert.Equal(6, BitConverter.ToInt32(File.ReadAllBytes("Profiles.data"), 0));
    }

    [Fact]
    public void ACopyKeepsTheTimerAndTheProgressOfTheOriginal()
    {
        EngineHost.Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Tester", true);
        Profiles.UseTimer(true);
        Profiles.CompletedLevel(2, TimeSpan.FromSeconds(75));
        // Passing true selects the copy, so the Adventure screen shows Twin with the original's
        // timer on and its 75 seconds shown as "Best: 1m 15s".
        Profiles.CopyProfile(Profiles.SelectedProfile, "Twin", true);
        Start(1);
        Press("Start");
        EngineHost.Frames(40);
        ClickObject("Adventure");
        EngineHost.Frames(40);
        Assert.Equal("Twin", Profiles.SelectedProfile.Name);
        Assert.Equal("on", Find("Show timer").Value);
        Find("Best: 1m 15s");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EditorCallsWorkInEditModeOnly()
    {
        // The Editor calls run before any scene starts; after Start(0), each of them throws
        // InvalidOperationException.
        Profiles.EditorInitialize();
        Profiles.EditorCreateProfile("Ed");
        Profiles.EditorChangeDefaultProfile(Profiles.EditorCreateProfile("Flo"));
        // Cleanup followed by a new initialize reads the saved state back: Flo stays the default,
        // and both profiles remain until they are cleared.
        Profiles.EditorCleanup();
        Profiles.EditorInitialize();
        Assert.Equal("Flo", Profiles.SelectedProfile.Name);
        Assert.Equal(2, Profiles.PlayerProfiles.Count);
        Profiles.EditorClearProfiles();
        Profiles.EditorCleanup();
        Profiles.EditorInitialize();
        Assert.Empty(Profiles.PlayerProfiles);

        Start(0);
        Assert.Throws<InvalidOperationException>(() => Profiles.EditorInitialize());
        Assert.Throws<InvalidOperationException>(() => Profiles.EditorCreateProfile("Gus"));
        Assert.Throws<InvalidOperationException>(() => Profiles.EditorChangeDefaultProfile(new PlayerProfile()));
        Assert.Throws<InvalidOperationException>(() => Profiles.EditorClearProfiles());
        Assert.Throws<InvalidOperationException>(() => Profiles.EditorCleanup());
    }

    [Theory]
    [InlineData(false, "", "Invalid profile name")]
    [InlineData(false, "ann", "A profile with the name 'ann' already exists.")]
    [InlineData(true, "ANN", "A profile with the name 'ANN' already exists.")]
    [InlineData(false, "TwentySixCharactersLongXYZ", "The profile name is too long.")]
    [InlineData(true, "TwentySixCharactersLongXYZ", "The profile name is too long.")]
    [InlineData(false, null, "No profile slots left.")]
    [InlineData(true, null, "No profile slots left")]
    public void RefusedNamesLeaveTheProfilesAsTheyWere(bool copy, string name, string reason)
    {
        Start(0);
        Profiles.Initialize();
        Profiles.CreateProfile("Ann", true);
        if (name == null)
        {
            // Ann plus P1 to P19 make 20 profiles, so Extra is refused for lack of a slot. Names
            // compare without case, so "ann" and "ANN" clash with Ann, and 26 characters is too
            // long.
            for (int i = 1; i < 20; i++) Profiles.CreateProfile("P" + i, false);
            name = "Extra";
        }
        int count = Profiles.PlayerProfiles.Count;
        Exception refusal = Record.Exception(() =>
        {
            if (copy) Profiles.CopyProfile(Profiles.SelectedProfile, name, false);
            else Profiles.CreateProfile(name, false);
        });
        // Record.Exception returns null when nothing is thrown, so an accepted name fails here
        // with a null reference.
        Assert.Equal(reason, refusal.Message);
        // A refusal must not add a profile.
        Assert.Equal(count, Profiles.PlayerProfiles.Count);
    }
}
