/*
 * Holds short-lived impact points, and finds which of them reaches a puppet, drawing and ageing
 * them each frame. CheckHit and Update walk the list from the end, so Update can RemoveAt an
 * expired hit without skipping the next one. Draw walks forward and draws only hits with blnDraw
 * set.
 */
namespace AgainstTheDead
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    internal class clsDHitMgr
    {
        public List<clsImpactPoint2> lstDHits = new List<clsImpactPoint2>();

        /// <summary>
        /// Returns the hit with the highest lngHitDamage whose point lies within the puppet's reach
        /// on the X and Z axes, or null if none does. The hit with lngExcludeHitID is never chosen.
        /// </summary>
        public clsImpactPoint2 CheckHit(ref clsPuppet pptPuppet, int lngExcludeHitID)
        {
            clsImpactPoint2 bestHit = null;
            clsImpactPoint2 hit = null;
            Vector3 offset = Vector3.Zero;
            float distanceSq = 0f;
            int index = 0;
            int bestHitID = -1;
            if (0 < this.lstDHits.Count)
            {
                index = this.lstDHits.Count - 1;
                while (0 <= index)
                {
                    hit = this.lstDHits[index];
                    // A hit that shares the current best's ID is skipped. On equal damage the hit
                    // met first is kept, which is the one later in the list.
                    if ((hit.lngHitID != bestHitID) && (hit.lngHitID != lngExcludeHitID))
                    {
                        offset = pptPuppet.vecPosition - hit.vecPoint;
                        // Height is ignored, and the squared distance is compared with a squared
                        // length, so no root is taken. With the puppet at (0,0,0) and a hit at
                        // (3,9,4) the sum is 25, which is inside the reach only if
                        // dblLengthAdjustSq is above 25.
                        distanceSq = (offset.X * offset.X) + (offset.Z * offset.Z);
                        if (distanceSq < pptPuppet.dblLengthAdjustSq)
                        {
                            if (bestHit == null)
                            {
                                bestHit = hit;
                                bestHitID = hit.lngHitID;
                            }
                            else if (bestHit.lngHitDamage < hit.lngHitDamage)
                            {
                                bestHit = hit;
                                bestHitID = hit.lngHitID;
                            }
                        }
                    }
                    index--;
                }
            }
            return bestHit;
        }

        public void Draw(Matrix mtxView, Matrix mtxProjection, Matrix mtxWorldRotation, Vector3 vecViewerPosition, Viewport vptGraphDevice, ref SpriteBatch sprSpriteMgr, ref Texture2D txtHit)
        {
            int index;
            index = 0;
            while (index < this.lstDHits.Count)
            {
                if (this.lstDHits[index].blnDraw)
                {
                    this.lstDHits[index].Draw(mtxView, mtxProjection, mtxWorldRotation, vecViewerPosition, vptGraphDevice, ref sprSpriteMgr, ref txtHit);
                }
                index++;
            }
        }

        public void Update()
        {
            int index;
            if (0 >= this.lstDHits.Count)
            {
                return;
            }
            index = this.lstDHits.Count - 1;
            while (0 <= index)
            {
                this.lstDHits[index].Update();
                // A hit is dropped once its own Update brings lngLiveSpan to zero or below.
                if (0 >= this.lstDHits[index].lngLiveSpan)
                {
                    this.lstDHits.RemoveAt(index);
                }
                index--;
            }
        }
    }
}
