/*
 * Builds the game's animation library by loading every animation sequence asset through the
 * content pipeline and appending each one, in a fixed order, to libAnimations.lstSequences. The
 * order matters because each sequence's position in that list follows from everything appended
 * before it. Loading stops at the first asset that throws. That exception's message goes to
 * strErrors, and the sequences already appended stay in the list. The method creates the library
 * when none exists but does not clear an existing one, so a second call appends a second full run
 * after the first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AgainstTheDead
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class clsAgainstTheDeadGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Every Content.Load sits in one try block, so a content failure ends the whole run at
        /// that asset and nothing after it is loaded. Counting from the first sequence this call
        /// appends, a run in which every load succeeds adds 224 sequences. With an empty starting
        /// list, Setup lands at index 0 and the last one, ChestClose, lands at index 223.
        /// </summary>
        private bool LoadAnimations()
        {
            bool blnRetVal = false;

            // Any Content.Load here can throw, for example when an asset is missing from the built
            // content or cannot be read as a clsAnimSequence. The catch below turns that into a
            // stored message instead of letting it reach the caller.
            try
            {
                // The library is created only when none exists yet. An existing library keeps its
                // current sequences, so every index worked out below is offset by however many it
                // already holds. The index figures in these comments assume a list that starts
                // empty.
                if (libAnimations == null) libAnimations = new clsAnimLibrary();

                // Asset names are relative to the content manager's root directory and use
                // backslash separators. ContentManager caches by asset name, so loading a name
                // that was already loaded returns the cached object instead of reading the file
                // again.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Setup"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Stand01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\WalkFrnt01"));
                // The Aim01 block runs from StandAim01 here through HoldStrangleFire02Aim01,
                // indices 3 to 31, after Setup at 0, Stand01 at 1 and WalkFrnt01 at 2.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\StandAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\StandTrnLftAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\StandTrnRgtAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkFrntAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkFrnt2StandAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkBackAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkBack2StandAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkSideLftAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\WalkSideRgtAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\Turn180Aim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleLftAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleRgtAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleTBkAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleMidAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleMBkAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleSLfAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleSRgAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleMSLAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtMleMSRAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtPllKneAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtPshFntAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtPshTBkAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtPshSLfAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HurtPshSRgAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HoldPullAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\NeedAKeyAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\OpenGateAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HoldStrangleFire01Aim01"));
                // This is the last entry of the Aim01 block. The handgun setup that follows takes
                // the next index, 32.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\HoldStrangleFire02Aim01"));

                // This weapon setup sits between the Aim01 and Aim02 blocks rather than with the
                // other weapon assets. Moving it changes the position of every
                // sequence after it.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Weapons\\HandgunSetupFold"));

                // The Aim02 block has 23 entries, indices 33 to 55. It lists the same actions as
                // Aim01 in the same relative order up to HurtPllKne, at offset 19 in both blocks.
                // It then has no HurtPsh and no HoldStrangleFire entries. As a result, HoldPull
                // sits at offset 20 here but at offset 24 in Aim01.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\StandAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\StandTrnLftAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\StandTrnRgtAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkFrntAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkFrnt2StandAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkBackAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkBack2StandAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkSideLftAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\WalkSideRgtAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\Turn180Aim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleLftAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleRgtAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleTBkAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleMidAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleMBkAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleSLfAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleSRgAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleMSLAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtMleMSRAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HurtPllKneAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\HoldPullAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\NeedAKeyAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\OpenGateAim02"));

                // This is another weapon setup placed between character blocks. It sits at index
                // 56, straight after the last Aim02 entry.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Weapons\\ShotgunSetupFold"));

                // The ten Dead01 sequences take indices 57 to 66. The Mle variants follow the same
                // side order as the HurtMle entries above: Lft, Rgt, TBk, Mid, MBk, SLf, SRg, MSL,
                // MSR. The strangle sequence comes last.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleLftAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleRgtAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleTBkAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleMidAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleMBkAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleSLfAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleSRgAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleMSLAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadMleMSRAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Dead01\\DeadStrangle02Aim01"));

                // The Std01 block holds 29 entries, indices 67 to 95, and mirrors the full Aim01
                // layout, including the four HurtPsh entries. Where Aim01 ends with the
                // HoldStrangleFire pair, this block ends with HoldStrangle01Std01 and
                // HoldStrangle02Std01. Offsets therefore line up entry for entry between Aim01 and
                // Std01.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\StandStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\StandTrnLftStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\StandTrnRgtStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkFrntStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkFrnt2StandStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkBackStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkBack2StandStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkSideLftStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\WalkSideRgtStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\Turn180Std01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleLftStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleRgtStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleTBkStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleMidStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleMBkStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleSLfStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleSRgStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleMSLStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtMleMSRStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtPllKneStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtPshFntStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtPshTBkStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtPshSLfStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HurtPshSRgStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HoldPullStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\NeedAKeyStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\OpenGateStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HoldStrangle01Std01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\HoldStrangle02Std01"));

                // The Theatre block of 30 entries takes indices 96 to 125.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\PrchFly01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\Prch01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\Prch2StandStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandCelebStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WalkCeleb2Store01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhatTheHeck01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhatTheHeck01B"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandRemPrchStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WalkFrntSlowPhone01"));
                // WalkFrntSlowPhone01 is added a second time here, so it fills two consecutive
                // slots, 104 and 105. Removing either entry moves every later sequence down by
                // one.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WalkFrntSlowPhone01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\PhoneCallElevator01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandCellPhoneTurn01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhatYouGot01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StorePickItem01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\UnderArrest01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\UnderArrest02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WTH2Shame01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandStore01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandMakeAStandUp01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandMakeAStandDn01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\StandAim01Surrounded"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhatAMess01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\Interesting01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\Interesting01B"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhoahBokor01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\BadBokor01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\IHeardThat01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\WhatTheAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\UnghAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Theatre\\CityIsNowOurs"));


                // The two weapon belt setups take indices 126 and 127. They are loaded between the
                // Theatre block and the later firing, reloading and drawing sequences.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Weapons\\WeaponBeltSetup"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Weapons\\WeaponBeltL1Setup"));

                // These Aim01 actions come after all the earlier blocks rather than inside the
                // Aim01 block, so they take indices 128 to 132. Adding a sequence to the earlier
                // Aim01 block would shift them as well.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\StandFireAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\StandReloadAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\DrawAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\UnFldAim01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim01\\PickUpAim01"));

                // These are the Aim02 counterparts of the five sequences above, in the same order,
                // at indices 133 to 137. Each Aim02 entry sits exactly five positions after its
                // Aim01 match; for example, StandFireAim01 is 128 and StandFireAim02 is 133.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\StandFireAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\StandReloadAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\DrawAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\UnFldAim02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Aim02\\PickUpAim02"));

                // Only the draw and pick-up actions are loaded for Std01 here, at indices 138 and
                // 139. No Std01 fire, reload or unfold entry sits in this group.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\DrawStd01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Std01\\PickUpStd01"));

                // Zombie type 01 movement and death sequences start at index 140 with UnEarth, and
                // DeadR01 ends the group at 145.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01UnEarth"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01Digg01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01Stand01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01Walk01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01DeadL01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01DeadR01"));

                // Attack pairs are loaded left then right. AttkL01 and AttkR01 take 146 and 147,
                // and AttkL02 and AttkR02 take 148 and 149.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01AttkL01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01AttkR01"));

                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01AttkL02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01AttkR02"));

                // The grab, knee kick and strangle sequences for zombie type 01 take indices 150
                // to 153.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01Grab01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01Grab02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01HKneeKick01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\01\\Zombie01HStrangle01"));


                // The Zombie Theatre sequences for type 01 are loaded before any type 02
                // sequences. The type 02 Theatre sequences come later.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\ZombieWorks4Me01"));
                // ZombieWorks4Me01 is index 154 and this first guard sequence is 155. The group
                // alternates plain and Laugh variants, left then right. It ends with
                // SecretToYourGrave03B at 161.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie01StandGuardL"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie01StandGuardLLaugh"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie01StandGuardR"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie01StandGuardRLaugh"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\SitThink03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\SecretToYourGrave03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\SecretToYourGrave03B"));


                // Zombie type 02 core sequences take indices 162 to 165. Walk02 is loaded before
                // Walk01, so Walk02 has the lower index, 164, and Walk01 follows at 165.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02UnEarth"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02Stand01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02Walk02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02Walk01"));

                // Only two attack sequences are loaded for type 02, one left and one right, at 166
                // and 167.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02AttkL01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\02\\Zombie02AttkR02"));

                // The type 02 Theatre sequences take indices 168 to 174. They come after the type
                // 02 attacks, so the six type 02 movement and attack entries separate them from
                // the type 01 Theatre group.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02StandGuardL"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02StandGuardLLaugh"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02StandGuardR"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02StandGuardRLaugh"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02Hi501"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02Hi502"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\DontKnow03"));

                // The end pair for zombie type 02 takes 175 and 176, the stand sequence before the
                // walk.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02StandEnd"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\Theatre\\Zombie02EndWalk01"));

                // The mild hurt reactions take 177 for left and 178 for right. They load from the
                // Zombie folder itself rather than a numbered type folder.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\HurtZombieMildL01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Zombie\\HurtZombieMildR01"));

                // From here the assets come straight from the Alicia folder rather than a stance
                // subfolder. These 35 entries take indices 179 to 213.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStore02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreHi02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreDontKnow02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreDontBeAngry02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreGetItem02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreGoodMoney02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStoreMeh0102"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandGreatHero02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandShowSense02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\NotWhatIExpected02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\ZombieLetsTalk02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\SitOhMy01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\SitOhMyWave01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\SitOhWell01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\SitOhSheCanTry01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandLegend02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandStd03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\MyName03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandAboutThat03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\WhatsYourName01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\LetMeFindExit01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\OnHerDefence03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\BokorToBe03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\AnyChance03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\CantYouSee03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\IGuessIHurryThen03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\Bye03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandAngry03"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandAngryNo"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\StandAngryNoB"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\TweetTweet"));
                // The ILost sequences run 00 to 03 in name order at indices 210 to 213.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\ILost00"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\ILost01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\ILost02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\ILost03"));

                // The pick-up variants A, B and C take 214 to 216, and WalkEnd03 follows at 217.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\PickUp03A"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\PickUp03B"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\PickUp03C"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\Alicia\\WalkEnd03"));

                // The parachute setup comes first in its group at 218, followed by three landing
                // sequences at 219 to 221.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ParachuteSetup"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ParachuteLand01"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ParachuteLand02"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ParachuteLand03"));

                // Chest open and close take 222 and 223. ChestClose is the final sequence, so a
                // full successful run appends 224 sequences.
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ChestOpen"));
                libAnimations.lstSequences.Add(Content.Load<clsAnimSequence>("Animations\\ChestClose"));
            }
            catch (Exception exError)
            {
                // Only the message is kept; the exception object and its stack trace are dropped.
                // Sequences appended before the failing load stay in the list, so later positions
                // are missing rather than shifted. A repeat call would append on top of them,
                // because the existing library is reused.
                strErrors = exError.Message;
            }

            // The cause of a failed load is reported only through strErrors, which the catch block
            // overwrites with the latest message.
            return blnRetVal;
        }

    }
}
