/*
 * Precomputes, for an angle in degrees, rotation matrices about Y, X and Z, the forward vector (0,
 * 0, -1) turned about Y, and tangent, sine and cosine scaled by 1000 and truncated to int. An
 * angle of exactly 0 skips the trigonometry and uses identity matrices with sin 0 and cos 1000.
 */
using System;
using Microsoft.Xna.Framework;

namespace AgainstTheDead
{
    struct clsDirectionItem
    {
        public Matrix   mtxHorzRotation, mtxVertRotation, mtxLatlRotation;
        public int      lngTangTimes1000, lngSinTimes1000, lngCosTimes1000;
        public Vector3  vecDirection;

        public clsDirectionItem(double Angle)
        {
            double  dblRadianAngles = 0;

            vecDirection = new Vector3(0.0f, 0.0f, -1.0f);

            if (Angle != 0)
            {
                dblRadianAngles = (Math.PI * Angle) / 180.0d;

                mtxHorzRotation = Matrix.CreateRotationY((float)dblRadianAngles);
                mtxVertRotation = Matrix.CreateRotationX((float)dblRadianAngles);
                mtxLatlRotation = Matrix.CreateRotationZ((float)dblRadianAngles);
                vecDirection = Vector3.Transform(vecDirection, mtxHorzRotation);

                // Angle is truncated for this check, so values from 90 up to just under 91 get
                // 500000000 rather than Math.Tan. For 45, sine and cosine both become 707.
                if ((int)Angle != 90)
                {
                    lngTangTimes1000 = (int)(1000.0d * Math.Tan(dblRadianAngles));
                }
                else
                    lngTangTimes1000 = 500000000;

                lngSinTimes1000 = (int)(1000.0d * Math.Sin(dblRadianAngles));
                lngCosTimes1000 = (int)(1000.0d * Math.Cos(dblRadianAngles));
            }
            else
            {
                mtxHorzRotation = Matrix.Identity;
                mtxVertRotation = Matrix.Identity;
                mtxLatlRotation = Matrix.Identity;
                lngTangTimes1000 = 0;
                lngSinTimes1000 = 0;
                lngCosTimes1000 = 1000;
            }
        }
    }
}
