/*
 * Maps integer message IDs to freshly built clsMessage objects that carry display text plus one or
 * two numbers, serving both interface labels and scripted dialogue lines. The first GetMsg
 * overload does all the work through one large switch, then stamps the requested ID onto the
 * result; the second overload calls it and then grows the text and the width. The class keeps no
 * fields, so calls share no state and may come in any order. Each call allocates its own message,
 * so a caller that edits the result cannot affect later lookups.
 */
namespace AgainstTheDead
{
    /// <summary>
    /// Arbitrary dialogs collection
    /// </summary>
    class clsMessageMgrEng : IMessageMgr
    {

        /// <summary>
        /// Looks up lngID in the switch, builds the matching clsMessage, copies lngID onto it and
        /// returns it. Because every case, including the default, ends in a new instance, the
        /// method never returns null and never hands two callers the same object. Lookup cost does
        /// not depend on earlier calls, since nothing is cached.
        /// </summary>
        public clsMessage GetMsg(int lngID)
        {
            // Starts as null only for the compiler's sake: every branch of the switch below,
            // default included, assigns a new message before objMsg.lngID is written, so that
            // write cannot hit a null reference.
            clsMessage objMsg = null;
            #region Switch
            // The IDs are sparse: 0 to 93, 501, and then blocks in the hundred-thousands. Anything
            // else, such as negative values, 94 to 500, or a skipped number inside a block, falls
            // through to the default branch rather than failing.
            switch (lngID)
            {
                // IDs 0 to 93 are short one-line labels. None of them passes a third constructor
                // argument, which matches the rule seen further down: only texts containing \n
                // pass one.
                case 0:
                    objMsg = new clsMessage(240, "Battle for Demon City");
                    break;

                case 1:
                    objMsg = new clsMessage(150, "Main Menu");
                    break;

                case 2:
                    objMsg = new clsMessage(150, "How to Play");
                    break;

                case 3:
                    objMsg = new clsMessage(140, "(Not in Trial)");
                    break;

                case 4:
                    objMsg = new clsMessage(90, "Play");
                    break;

                case 5:
                    objMsg = new clsMessage(110, "Sound");
                    break;

                case 6:
                    objMsg = new clsMessage(110, "Credits");
                    break;

                case 7:
                    objMsg = new clsMessage(140, "Exit Game");
                    break;

                // The first constructor number is written by hand and tends to grow with text
                // length, from 80 for "Yes" to 400 for this 30-character question. Nothing derives
                // it from the string, so changing a text does not change its number; both have to
                // be edited together.
                case 8:
                    objMsg = new clsMessage(400, "Are you sure you want to exit?");
                    break;

                case 9:
                    objMsg = new clsMessage(80, "Yes");
                    break;

                case 10:
                    objMsg = new clsMessage(80, "No");
                    break;

                case 11:
                    objMsg = new clsMessage(90, "Quit?");
                    // The literal *1 stays in the returned text, because GetMsg substitutes
                    // nothing. Any replacement has to happen after the message is returned.
                    break;

                case 12:
                    objMsg = new clsMessage(180, ">> Pause <<");
                    break;

                case 13:
                    objMsg = new clsMessage(180, "Sound Settings");
                    break;

                case 14:
                    objMsg = new clsMessage(120, "Success!");
                    break;

                case 15:
                    objMsg = new clsMessage(90, "Fail");
                    break;

                case 16:
                    objMsg = new clsMessage(200, ">> Press Start <<");
                    break;

                case 17:
                    objMsg = new clsMessage(110, "Accept");
                    break;

                case 18:
                    // The trailing space lets the text take a suffix through the three-argument
                    // overload. For example, GetMsg(89, "3", 20) gives the text "Level 3" and the
                    // width 120 + 20 = 140.
                    objMsg = new clsMessage(90, "Back");
                    break;

                case 19:
                    objMsg = new clsMessage(100, "Select");
                    break;

                case 20:
                    objMsg = new clsMessage(220, "Background Music");
                    break;

                case 21:
                    objMsg = new clsMessage(90, "Next");
                    break;

                // A single space with the smallest number in the table gives a near-empty entry
                // that still returns a real message, so callers need no null check.
                case 22:
                    objMsg = new clsMessage(20, " ");
                    break;

                case 23:
                    objMsg = new clsMessage(200, "Buy Full Version");
                    break;

                case 24:
                    objMsg = new clsMessage(200, "Enemies in Sight");
                    break;

                case 25:
                    objMsg = new clsMessage(90, "Kills");
                    break;

                case 26:
                    objMsg = new clsMessage(100, "Cash");
                    break;

                case 27:
                    objMsg = new clsMessage(100, "Draw");
                    break;

                case 28:
                    objMsg = new clsMessage(160, "I need a key.");
                    break;

                case 29:
                    objMsg = new clsMessage(190, "Care to explain?");
                    break;

                case 30:
                    objMsg = new clsMessage(250, "Let's see what you got.");
                    break;

                case 31:
                    objMsg = new clsMessage(110, "Armory");
                    break;

                case 32:
                    objMsg = new clsMessage(90, "Buy");
                    break;

                case 33:
                    objMsg = new clsMessage(130, "Upgrade");
                    break;

                case 34:
                    objMsg = new clsMessage(100, "Leave");
                    break;

                case 35:
                    objMsg = new clsMessage(90, "H.Q.");
                    break;

                case 36:
                    objMsg = new clsMessage(100, "Ammo");
                    break;

                case 37:
                    objMsg = new clsMessage(90, "Keys");
                    break;

                case 38:
                    objMsg = new clsMessage(150, "9mm Case");
                    break;

                case 39:
                    objMsg = new clsMessage(160, "12ga Case");
                    break;

                case 40:
                    objMsg = new clsMessage(160, "Health Pack");
                    break;

                case 41:
                    objMsg = new clsMessage(280, "Reg. Issue Handgun");
                    break;

                case 42:
                    objMsg = new clsMessage(280, "Street Edge Handgun");
                    break;

                case 43:
                    objMsg = new clsMessage(280, "9mm Downsize Mag.");
                    break;

                case 44:
                    objMsg = new clsMessage(280, "9mm Extra Mag.");
                    break;

                case 45:
                    objMsg = new clsMessage(280, "Vanquish Handgun");
                    break;

                case 46:
                    objMsg = new clsMessage(280, "Farm Shotgun");
                    break;

                case 47:
                    objMsg = new clsMessage(280, "Hunter Shotgun");
                    break;

                case 48:
                    objMsg = new clsMessage(280, "Silver Law Shotgun");
                    break;

                case 49:
                    objMsg = new clsMessage(280, "12ga Downsize Mag.");
                    break;

                case 50:
                    objMsg = new clsMessage(280, "12ga Extra Mag.");
                    break;

                case 51:
                    objMsg = new clsMessage(280, "Enforcer Automatic Weapon");
                    break;

                // Cases 52 and 53 are the only ones whose text is built at call time, from
                // constants on clsAgainstTheDeadGame. The number stays at 280 whatever the
                // constant's digit count, so a longer count does not widen the entry.
                case 52:
                    // The count is built from cstCase09mmBullets, so the text follows the amount
                    // per case: "Case of 25 bullets, 9mm".
                    objMsg = new clsMessage(280, "Case of " + clsAgainstTheDeadGame.cstCase09mmBullets.ToString() + " bullets, 9mm");
                    break;

                case 53:
                    // Same pattern as the 9mm case; this reads "Case of 10 shells, 12ga".
                    objMsg = new clsMessage(280, "Case of " + clsAgainstTheDeadGame.cstCase12gaShells.ToString() + " shells, 12ga");
                    break;

                // IDs 54 to 61 are the shop and status labels. As in the rest of this block, each
                // is a single line with no third argument.
                case 54:
                    objMsg = new clsMessage(140, "Your Cash");
                    break;

                case 55:
                    objMsg = new clsMessage(120, "Acquired");
                    break;

                case 56:
                    objMsg = new clsMessage(150, "Your Health");
                    break;

                case 57:
                    objMsg = new clsMessage(150, "Downgrade");
                    break;

                case 58:
                    objMsg = new clsMessage(220, "Upgrades to Apply");
                    break;

                case 59:
                    objMsg = new clsMessage(140, "Damage");
                    break;

                case 60:
                    objMsg = new clsMessage(100, "9mm");
                    break;

                case 61:
                    objMsg = new clsMessage(100, "12ga");
                    break;

                case 62:
                    objMsg = new clsMessage(230, "You have *1 bullets");
                    break;

                // Like ID 62, the returned text keeps its literal *1 marker for the caller to deal
                // with.
                case 63:
                    objMsg = new clsMessage(210, "You have *1 shells");
                    break;

                case 64:
                    objMsg = new clsMessage(180, "Upgrade from");
                    break;

                case 65:
                    objMsg = new clsMessage(200, "Downgrade from");
                    break;

                case 66:
                    objMsg = new clsMessage(140, "Continue");
                    break;

                case 67:
                    objMsg = new clsMessage(260, "Go to the store first");
                    break;

                case 68:
                    objMsg = new clsMessage(160, "Restart level");
                    break;

                case 69:
                    objMsg = new clsMessage(90, "Quit");
                    break;

                // IDs 70 to 85 name the control-settings rows. They are plain single-line entries,
                // and IDs 72 and 73 are the shortest of them.
                case 70:
                    objMsg = new clsMessage(190, "Control Settings");
                    break;

                case 71:
                    objMsg = new clsMessage(190, "Turn Sensitivity");
                    break;

                case 72:
                    objMsg = new clsMessage(90, "Turn");
                    break;

                case 73:
                    objMsg = new clsMessage(100, "Move");
                    break;

                case 74:
                    objMsg = new clsMessage(120, "Forward");
                    break;

                case 75:
                    objMsg = new clsMessage(140, "Backward");
                    break;

                case 76:
                    objMsg = new clsMessage(140, "Side Step");
                    break;

                case 77:
                    objMsg = new clsMessage(200, "Cancel / Escape");
                    break;

                case 78:
                    objMsg = new clsMessage(200, "Change Weapon");
                    break;

                case 79:
                    objMsg = new clsMessage(110, "Action / Pick Up");
                    break;

                case 80:
                    objMsg = new clsMessage(240, "Show / Hide Controls");
                    break;

                case 81:
                    objMsg = new clsMessage(180, "Select Weapon");
                    break;

                case 82:
                    objMsg = new clsMessage(100, "Shoot");
                    break;

                case 83:
                    objMsg = new clsMessage(130, "180 Turn");
                    break;

                case 84:
                    objMsg = new clsMessage(110, "Reload");
                    break;

                case 85:
                    objMsg = new clsMessage(180, "Draw / Holster");
                    break;

                case 86:
                    objMsg = new clsMessage(160, "Game Menu");
                    break;

                // IDs 87 to 93 close the label range. ID 94 and everything up to 500 have no case,
                // so they return the default message.
                case 87:
                    objMsg = new clsMessage(100, "Wave");
                    break;

                case 88:
                    objMsg = new clsMessage(200, "Choose Level");
                    break;

                case 89:
                    objMsg = new clsMessage(120, "Level ");
                    break;

                case 90:
                    objMsg = new clsMessage(150, "New Game");
                    break;

                case 91:
                    objMsg = new clsMessage(360, "Warning: Low on 9mm ammo");
                    break;

                case 92:
                    objMsg = new clsMessage(270, "Better buy more rounds");
                    break;

                case 93:
                    objMsg = new clsMessage(180, "Leave anyway");
                    break;


                // ID 501 is the first entry with a third argument. Its 6 equals the number of
                // lines the text splits into at \n: five breaks give six lines. The same rule
                // holds for every multi-line entry in this switch.
                case 501:
                    // A change to the line breaks here has to update the trailing 6 to match, or
                    // the entry will no longer follow the line-count rule that every multi-line
                    // entry keeps.
                    objMsg = new clsMessage(310, "The objective of the game is to gun down all demons. As you\nmove north, waves of demons will try to stop you. In your\npath, you will find keys that can be used to open gates and\nmove to the next area.\nUse the controls as shown. You can adjust the turning speed\nif needed.", 6);
                    break;


                // From here on the IDs are dialogue lines. The hundred-thousands digit groups them
                // (1 to 6, then 9), and inside a group the numbering restarts at 1, 51 and 101 for
                // separate exchanges, so the ID gaps between exchanges are expected.
                case 100001:
                    objMsg = new clsMessage(230, "Right on target, H.Q.");
                    break;

                case 100002:
                    // Two \n breaks give three lines, hence the 3. One-line replies such as 100001
                    // and 100003 leave the argument out.
                    objMsg = new clsMessage(400, "Nice job, lieutenant. Head North until\nyou find the next Police Station. Use\nextreme force if needed.", 3);
                    break;

                case 100003:
                    objMsg = new clsMessage(230, "What am I against?");
                    break;

                case 100004:
                    // Four \n breaks make five lines, passed as 5. At 550 this is one of the
                    // larger first numbers in the table, in step with its long lines.
                    objMsg = new clsMessage(550, "We're not sure, we're still gathering intel. The area\nhas been evacuated. Apparently, an army of hostiles\nhas taken over. They've been spotted all over...\nalthough we're pretty sure they're keeping a strong\ninterest in certain areas.", 5);
                    break;

                case 100005:
                    objMsg = new clsMessage(260, "I guess I should have\nasked before jumping.", 2);
                    break;

                case 100006:
                    objMsg = new clsMessage(460, "Gun them down as you see them, lieutenant.\nYou don't want them to form a mob big\nenough to run over you.", 3);
                    break;

                case 100007:
                    objMsg = new clsMessage(190, "Roger that, H.Q.");
                    break;


                // The 100051 exchange is five one-line entries in a row, so none of them passes a
                // line count.
                case 100051:
                    objMsg = new clsMessage(220, "All right, dirtbag!!");
                    break;

                case 100052:
                    objMsg = new clsMessage(260, "Keep your hands where\nI can see them!!", 2);
                    break;

                case 100053:
                    objMsg = new clsMessage(220, "That works for me.");
                    break;

                case 100054:
                    objMsg = new clsMessage(180, "I can do that.");
                    break;

                case 100055:
                    objMsg = new clsMessage(170, "GRRRRRR!!!!!");
                    break;



                // The 100101 exchange mixes two- and three-line entries. Each count follows the
                // number of \n breaks, for example 2 for 100101 and 3 for 100103.
                case 100101:
                    objMsg = new clsMessage(260, "You made it! Welcome\nto the station's Armory.", 2);
                    break;

                case 100102:
                    objMsg = new clsMessage(390, "We're rather short on inventory,\nbut the low prices we have are epic!", 2);
                    break;

                case 100103:
                    objMsg = new clsMessage(410, "I'm not going to ask about the horned\ncreeps, or even be bothered about the\ncity's twisted layout.", 3);
                    break;

                case 100104:
                    objMsg = new clsMessage(390, "What baffles me is that I'm putting\nMY LIFE on the line, and yet you're\nselling me the ammo I need!", 3);
                    break;

                case 100105:
                    objMsg = new clsMessage(350, "It's all for a good cause: It's for\nthe New Year's celebration party.", 2);
                    break;

                case 100106:
                    objMsg = new clsMessage(220, "All right then, let's\nsee what you have.", 2);
                    break;

                case 100107:
                    objMsg = new clsMessage(380, "Besides, you get a commission for\nevery kill AND every shot you hit.\nThat's a sweet deal if you ask me.", 3);
                    break;

                case 100108:
                    objMsg = new clsMessage(460, "Now, if I were you, I'd move on and buy a\nbigger gun. How on Earth did they let you\ncome HERE armed with just that little toy?", 3);
                    break;

                case 100109:
                    objMsg = new clsMessage(280, "New carry-on restrictions\ndue to budget cuts.", 2);
                    break;

                case 100110:
                    objMsg = new clsMessage(260, "That's what you get for\noutsourcing civilians.", 2);
                    break;



                // The 200051 exchange starts with a four-line text: three \n breaks give the 4.
                // Several of its lines end in a space before the \n, and that space stays part of
                // the returned text.
                case 200051:
                    objMsg = new clsMessage(340, "Human: \nYou have proven your courage, \nbearing out the heart of a true\nhero.", 4);
                    break;

                case 200052:
                    objMsg = new clsMessage(300, "Now, show some common\nsense and turn back from\nwhere you came from!", 3);
                    break;

                case 200053:
                    objMsg = new clsMessage(280, "I refuse to run away from\na crime in progress!", 2);
                    break;

                case 200054:
                    // This text also ends with a trailing space after its last line. Four lines
                    // give the 4.
                    objMsg = new clsMessage(440, "The law is very clear: You cannot cripple \nthe city's core in broad daylight by \nleading a mob of creepy looking people \nmarauding through the streets. ", 4);
                    break;

                case 200055:
                    objMsg = new clsMessage(380, "You need a Parade Permit for that!");
                    break;

                case 200056:
                    objMsg = new clsMessage(280, "Definitely not the answer \nI was expecting - by far. ", 2);
                    break;

                case 200057:
                    objMsg = new clsMessage(320, "Allow me to rephrase in terms \nyou can easily understand.", 2);
                    break;



                // The 200101 exchange runs from 200101 to 200109. Its entries 200103 and 200107
                // are the only multi-line ones and pass 2.
                case 200101:
                    objMsg = new clsMessage(120, "Oh my!");
                    break;

                case 200102:
                    objMsg = new clsMessage(120, "A hero.");
                    break;

                case 200103:
                    objMsg = new clsMessage(220, "And not just any\nhero: A brave one.", 2);
                    break;

                case 200104:
                    objMsg = new clsMessage(220, "Oh well. No matter.");
                    break;

                case 200105:
                    objMsg = new clsMessage(290, "I say she's welcome to try.");
                    break;

                case 200106:
                    objMsg = new clsMessage(280, "Isn't that right, my Pets?");
                    break;

                case 200107:
                    objMsg = new clsMessage(270, "Lucky for us, this is as\nfar as the Trial comes.", 2);
                    break;

                case 200108:
                    objMsg = new clsMessage(360, "Good thing we're still in Play-Test.");
                    break;

                case 200109:
                    objMsg = new clsMessage(150, "He, he, he!");
                    break;


                // The 300001 exchange has just two entries. The first spans three lines and passes
                // 3.
                case 300001:
                    objMsg = new clsMessage(570, "This job is going from bad to worse. Today is a demon\ninfested city. Last month it was a zoo polluted from a\nspillage from a clandestine energy-drink factory.", 3);
                    break;

                case 300002:
                    objMsg = new clsMessage(310, "I miss the monkeys, though.");
                    break;


                // The 300051 exchange runs through 300057. Only 300051 and 300053 contain \n
                // breaks.
                case 300051:
                    objMsg = new clsMessage(300, "Oh, look! We get to beat\nsomeone to a pulp after all!", 2);
                    break;

                case 300052:
                    objMsg = new clsMessage(100, "Cool!");
                    break;

                case 300053:
                    objMsg = new clsMessage(310, "All right, you two! You are \nunder arrest for rioters and \nfor threatening a law officer.", 3);
                    break;

                case 300054:
                    objMsg = new clsMessage(310, "...and for indecent exposure!");
                    break;

                case 300055:
                    objMsg = new clsMessage(150, "Ha, ha, ha!");
                    break;

                case 300056:
                    objMsg = new clsMessage(340, "How many did she say we were?");
                    break;

                case 300057:
                    objMsg = new clsMessage(130, "Oh, crap!");
                    break;


                // The 300101 exchange ends at 300107, so 300108 and later fall to the default.
                case 300101:
                    objMsg = new clsMessage(350, "You're doing an amazing timing!");
                    break;

                case 300102:
                    objMsg = new clsMessage(360, "It's a miracle I made it here. This \nwhole city is a bloody maze!", 2);
                    break;

                case 300103:
                    objMsg = new clsMessage(390, "And you haven't seen it in rush hour!");
                    break;

                case 300104:
                    objMsg = new clsMessage(150, "I hear you.");
                    break;

                case 300105:
                    // The escaped quotes are part of the C# literal, so the returned text contains
                    // real double-quote characters.
                    objMsg = new clsMessage(340, "It wasn't this bad. This whole \nmess is because of \"The Bokor\".", 2);
                    break;

                case 300106:
                    objMsg = new clsMessage(150, "The Bokor?");
                    break;

                case 300107:
                    objMsg = new clsMessage(370, "They say that the Bokor bewitched \nthe city so it became a maze, just \nto delay any attempt to retake it.", 3);
                    break;



                // The 400051 exchange is the longest block, running 400051 to 400068 and then
                // 400070 to 400071.
                case 400051:
                    objMsg = new clsMessage(340, "Darn! A civilian was left behind.");
                    break;

                case 400052:
                    objMsg = new clsMessage(290, "Hello! What's your name?");
                    break;

                case 400053:
                    objMsg = new clsMessage(180, "Thalia, ma'am.");
                    break;

                case 400054:
                    objMsg = new clsMessage(410, "All right, Thalia. Hang in there. I'll get \nyou out of here as soon as I can.", 2);
                    break;

                case 400055:
                    // Five \n breaks give six lines, so this entry passes 6, the same count as the
                    // help text at 501.
                    objMsg = new clsMessage(376, "About that... Let me start by saying \nthat I am truly sorry for this whole \naggravation, especially since my \ncommander in chief attempted to \nwhip you throughout the city's \nFinancial District...", 6);
                    break;

                case 400056:
                    objMsg = new clsMessage(350, "However, in her defense, she did \ntry to reason with you first.", 2);
                    break;

                case 400057:
                    objMsg = new clsMessage(110, "Whoa!!");
                    break;

                case 400058:
                    objMsg = new clsMessage(330, "Let me see if I understood you \nwell: You are the Bokor?!?!?!", 2);
                    break;

                case 400059:
                    objMsg = new clsMessage(520, "Bokor to-be. I still need to defend my dissertation \nbefore the High Priestesses... although this whole \nparty will give me the points I need to pass. ", 3);
                    break;

                case 400060:
                    objMsg = new clsMessage(380, "So is this some sort of homework?!");
                    break;

                case 400061:
                    objMsg = new clsMessage(540, "More like project research. A little bit over-dramatic, \nbut I've always believed in a practical approach.", 2);
                    break;

                case 400062:
                    objMsg = new clsMessage(450, "Any chance you could get lost for a while?");
                    break;

                case 400063:
                    objMsg = new clsMessage(340, "Sorry, young lady, but if you're \nbehind this then it is my duty \nto lock you up for good.", 3);
                    break;

                case 400064:
                    objMsg = new clsMessage(450, "Don't you see you can't win? I trust by now \nyou've realized you've been gunning down \nthe same foes over and over.", 3);
                    break;

                case 400065:
                    objMsg = new clsMessage(360, "Well, yes, but I assumed that was \ndue to a lazy Indie developer.", 2);
                    break;

                case 400066:
                    objMsg = new clsMessage(210, "I heard that!");
                    break;

                case 400067:
                    objMsg = new clsMessage(100, "I see.");
                    break;

                case 400068:
                    objMsg = new clsMessage(300, "I guess I better hurry then.");
                    break;

                // The numbering skips 400069, so GetMsg(400069) returns the default text stamped
                // with ID 400069.
                case 400070:
                    objMsg = new clsMessage(220, "Stop right there!!!");
                    break;

                case 400071:
                    objMsg = new clsMessage(260, "I'm not done with you!");
                    break;



                // The 400101 exchange covers 400101 to 400107. ID 500101 later repeats the opening
                // text with its own number, and each ID keeps its own copy.
                case 400101:
                    objMsg = new clsMessage(350, "Welcome to the Station Armory!");
                    break;

                case 400102:
                    objMsg = new clsMessage(270, "It is so good to see you!");
                    break;

                case 400103:
                    objMsg = new clsMessage(130, "Deja-vu!");
                    break;

                case 400104:
                    objMsg = new clsMessage(430, "Excuse me for asking, but I find it a little \nbit weird that you look just like the sales \ngirl from the last armory store...", 3);
                    break;

                case 400105:
                    objMsg = new clsMessage(300, "... and the one before that...");
                    break;

                case 400106:
                    objMsg = new clsMessage(300, "Well, it's a family business.");
                    break;

                case 400107:
                    objMsg = new clsMessage(230, "Oh, that explains it.");
                    break;



                // The 500001 exchange runs 500001 to 500006 without a numbering gap, even though a
                // blank stretch sits before 500005.
                case 500001:
                    objMsg = new clsMessage(330, "H.Q.: Where on Earth is the \nback-up team you promised?!", 2);
                    break;

                case 500002:
                    objMsg = new clsMessage(600, "Still on transit. It appears that one of them was randomly \nselected for additional screening, and they missed their \nconnection flight at the central hub.", 3);
                    break;

                case 500003:
                    objMsg = new clsMessage(310, "Darn! Do we have a back-up \nof the back-up team?", 2);
                    break;

                case 500004:
                    objMsg = new clsMessage(210, "With this budget?");
                    break;



                case 500005:
                    objMsg = new clsMessage(70, "Ha!");
                    break;

                case 500006:
                    objMsg = new clsMessage(270, "Let me contact you as \nsoon as I stop laughing.", 2);
                    break;



                // The 500051 exchange has four entries, two of them split over two lines.
                case 500051:
                    objMsg = new clsMessage(350, "How on Earth did a little human \nlike you get this far?", 2);
                    break;

                case 500052:
                    objMsg = new clsMessage(350, "That's the least of your concerns.");
                    break;

                case 500053:
                    objMsg = new clsMessage(210, "So, it IS a secret.");
                    break;

                case 500054:
                    objMsg = new clsMessage(350, "Let's make sure you guard it all \nthe way to your grave, shall we?", 2);
                    break;



                // The 500101 exchange runs through 500107. ID 500103 ends with ": " after its last
                // line, and that text is returned as written.
                case 500101:
                    objMsg = new clsMessage(340, "Welcome to the Station Armory!");
                    break;

                case 500102:
                    objMsg = new clsMessage(410, "H.Q. has contacted us with great news!");
                    break;

                case 500103:
                    objMsg = new clsMessage(510, "After authorizing the payment for the full version \nof the satellite image software, they have finally \nlearned where the hostiles are: ", 3);
                    break;

                case 500104:
                    objMsg = new clsMessage(536, "They have taken over the Museum of Anthropology.");
                    break;

                case 500105:
                    objMsg = new clsMessage(390, "Just head North and you'll get there.");
                    break;

                case 500106:
                    objMsg = new clsMessage(500, "Of all places, why would they raid the museum?");
                    break;

                case 500107:
                    objMsg = new clsMessage(560, "Beats me! Last time I was there I was in high school... \nand even then I didn't put much attention.", 2);
                    break;



                // The 600001 exchange has three entries, and only the first spans two lines.
                case 600001:
                    objMsg = new clsMessage(310, "H.Q.: With this transmission, \nI formally request a raise.", 2);
                    break;

                case 600002:
                    objMsg = new clsMessage(350, "I don't get paid enough for this!");
                    break;

                case 600003:
                    objMsg = new clsMessage(380, "I knew we should have hire avatars.");
                    break;



                // The 600101 exchange runs to 600108, the last ID in the 600000 group.
                case 600101:
                    objMsg = new clsMessage(430, "All right, Thalia, after-school is now over.");
                    break;

                case 600102:
                    objMsg = new clsMessage(360, "Put your pencil and wand down, \nand lift your hands slowly in the \nair where I can see them.", 3);
                    break;

                case 600103:
                    objMsg = new clsMessage(170, "Tweet, tweet.");
                    break;

                case 600104:
                    objMsg = new clsMessage(160, "What the...?");
                    break;

                case 600105:
                    objMsg = new clsMessage(130, "Oh, crap.");
                    break;

                case 600106:
                    objMsg = new clsMessage(460, "I hope this doesn't come back to haunt me.");
                    break;

                case 600107:
                    objMsg = new clsMessage(410, "H.Q.: Mission accomplished. I've taken \nback the city. The hostiles have fled.", 2);
                    break;

                case 600108:
                    objMsg = new clsMessage(250, "Great job, Lieutenant!");
                    break;



                // The 900001 exchange is the final block. Its 900004 has the same text and number
                // as 200104 but is a separate case, so editing one leaves the other unchanged.
                case 900001:
                    objMsg = new clsMessage(280, "I cannot believe we lost!");
                    break;

                case 900002:
                    objMsg = new clsMessage(330, "I mean, she was only one and \nwe were like, how many?", 2);
                    break;

                case 900003:
                    objMsg = new clsMessage(270, "Times how many waves?");
                    break;

                case 900004:
                    objMsg = new clsMessage(220, "Oh well. No matter.");
                    break;

                case 900005:
                    objMsg = new clsMessage(290, "We got what we came for.");
                    break;


                // Every ID without a case lands here. The result is still a full message with
                // number 100, and after the switch it receives the requested ID, so callers can
                // tell which lookup missed.
                default:
                    objMsg = new clsMessage(100, "%$#@!!!!");
                    break;

            }
            #endregion

            // The ID is assigned here, once for all branches, so no case has to set it. It holds
            // the value that was asked for, including unmatched IDs that got the default text.
            objMsg.lngID = lngID;

            // The message returned is always newly allocated by this call.
            return objMsg;
        }

        /// <summary>
        /// Builds on the base lookup and adds a suffix to both the text and the width of the fresh
        /// message. Since that message is new for each call, the change reaches only this caller.
        /// </summary>
        public clsMessage GetMsg(int lngID, string strExtraText, int lngExtraLength)
        {
            // Any ID works here, and an unknown one gets the default text, which still receives
            // the suffix.
            clsMessage objMsg = GetMsg(lngID);
            // Plain string concatenation: a null strExtraText leaves the text unchanged, and an
            // empty one adds nothing.
            objMsg.strMessage += strExtraText;
            // The width grows by exactly lngExtraLength with no bounds check. A negative value
            // shrinks it, so 89 with -20 gives 100.
            objMsg.lngWidth += lngExtraLength;

            // The result has the looked-up ID, the extended text and the adjusted width, and
            // nothing else was changed.
            return objMsg;
        }

    }
}
