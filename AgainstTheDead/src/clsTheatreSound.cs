/*
 * A theatre event that plays a sound effect at a start time. Only the type and start carry values
 * through ITheatreEvent; duration and the value slots always read 0 and ignore writes. The three
 * constructors record the sound, start, volume and pitch, and mark whether only the sound and
 * start were given.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AgainstTheDead;

namespace AgainstTheDead
{
    class clsTheatreSound : ITheatreEvent
    {
        public clsAgainstTheDeadGame.cstTheatreEventType lngType { get { return clsAgainstTheDeadGame.cstTheatreEventType.cstSound; } set { } }
        public string strText01 { get { return ""; } set { } }
        public int lngStart { get { return lngLocalStart; } set { lngLocalStart = value; } }
        public int lngDuration { get { return 0; } set { } }
        public int lngValue01 { get { return 0; } set { } }
        public int lngValue02 { get { return 0; } set { } }
        public int lngValue03 { get { return 0; } set { } }

        // ---------- Type of event settings ----------
        public SoundEffect sndSound = null;
        public float dblVolume = 1f;
        public float dblPitch = 0f;
        /// <summary>
        /// True only when the first constructor is used; the others set volume, and possibly pitch,
        /// explicitly and clear it.
        /// </summary>
        public bool blnSimple = true;

        // ---------- Single cache control flags ----------
        private int lngLocalStart = 0;
        /// <summary>
        /// lngDuration neither reads nor writes this field, so it stays at 100.
        /// </summary>
        private int lngLocalDuration = 100;

        /// <summary>
        /// Pitch keeps its field default of 0 here.
        /// </summary>
        public clsTheatreSound(SoundEffect oSound, int Start)
        {
            sndSound = oSound;
            lngStart = Start;
            dblVolume = 1f;
            blnSimple = true;
        }

        public clsTheatreSound(SoundEffect oSound, int Start, float Volume)
        {
            sndSound = oSound;
            lngStart = Start;
            dblVolume = Volume;
            dblPitch = 0f;
            blnSimple = false;
        }

        public clsTheatreSound(SoundEffect oSound, int Start, float Volume, float Pitch)
        {
            sndSound = oSound;
            lngStart = Start;
            dblVolume = Volume;
            dblPitch = Pitch;
            blnSimple = false;
        }
    }
}
