/*
 * Stores an impact point as a type and three integer offsets, copied whole by Clone or scaled by
 * CloneAdj.
 */
namespace AgainstTheDead
{
    public class clsImpactPoint
    {
        public int lngImpactType = 0;
        public int lngImpactDirection = 0;
        public int lngImpactNormal = 0;
        public int lngImpactPerpendicular = 0;
        public clsImpactPoint Clone()
        {
            clsImpactPoint newImpactPoint = new clsImpactPoint();
            newImpactPoint.lngImpactType = lngImpactType;
            newImpactPoint.lngImpactDirection = lngImpactDirection;
            newImpactPoint.lngImpactNormal = lngImpactNormal;
            newImpactPoint.lngImpactPerpendicular = lngImpactPerpendicular;
            return newImpactPoint;
        }
        /// <summary>
        /// Scales the offsets in fixed point. The scale is truncated to thousandths, and each
        /// product is divided by 1000 with integer division, so scale 1.5 and direction 7 give 7 *
        /// 1500 / 1000 = 10. The type is copied unchanged.
        /// </summary>
        public clsImpactPoint CloneAdj(float dblScale)
        {
            clsImpactPoint newImpactPoint = new clsImpactPoint();
            int lngScaleWhole = (int)(dblScale * 1000);
            newImpactPoint.lngImpactDirection = (lngImpactDirection * lngScaleWhole) / 1000;
            newImpactPoint.lngImpactNormal = (lngImpactNormal * lngScaleWhole) / 1000;
            newImpactPoint.lngImpactPerpendicular = (lngImpactPerpendicular * lngScaleWhole) / 1000;
            newImpactPoint.lngImpactType = lngImpactType;
            return newImpactPoint;
        }
    }
}
