/*
 * Converts latitude/longitude among WGS-84 (GPS), GCJ-02 and BD-09, and turns Mercator-style
 * values into latitude/longitude through banded coefficient tables. The WGS-84 to GCJ-02 offset
 * comes from transformLat and transformLon. Both work on offsets from 105°E, 35°N, and the result
 * is scaled to degrees with the shared pi, a and ee fields. transform repeats that computation but
 * passes points outside the box through unchanged, and gcj_To_Gps84 builds on it to undo the
 * offset approximately. GCJ-02 and BD-09 are linked by a small polar-coordinate tweak plus a fixed
 * shift: the BD-09 to GCJ-02 direction appears in three methods and the reverse in two, some using
 * xPi and others a local x_pi literal. The conversions return a Bing Maps WPF Location built
 * latitude first, or null where noted.
 */
using Microsoft.Maps.MapControl.WPF;
using System;

namespace CyveNo.ViewModels
{
    public static class MapCoordinateHelper
    {
        /**
 * WGS84转GCj02
 * @param lat
 * @param lon
 * @return
 */
        public static Location gps84_To_Gcj02(double lat, double lon)
        {
            // Outside the outOfChina rectangle this returns null, unlike transform, which returns
            // the input unchanged, so a caller must check the result before reading Latitude.
            if (outOfChina(lat, lon))
            {
                return null;
            }
            // Both polynomials take the longitude offset first and the latitude offset second,
            // measured from 105°E, 35°N; e.g. lat 31.426896, lon 119.496145 gives x = 14.496145
            // and y = -3.573104.
            double dLat = transformLat(lon - 105.0, lat - 35.0);
            double dLon = transformLon(lon - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            // magic becomes 1 − ee·sin²(lat) and sqrtMagic is its root, so magic·sqrtMagic below
            // is magic raised to the power 1.5.
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            // The raw offsets become degrees: dLat is divided by a(1−ee)/magic^1.5 · pi/180 and
            // dLon by a/sqrtMagic · cos(radLat) · pi/180, so for the same raw offset the longitude
            // shift in degrees grows as cos(lat) shrinks.
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            double mgLat = lat + dLat;
            double mgLon = lon + dLon;

            return new Location(mgLat, mgLon);
        }

        /**
         * GCJ02 转换为 WGS84
         *
         * @param lat
         * @param lon
         * @return
         */
        public static Location gcj_To_Gps84(double lat, double lon)
        {
            // Approximates the inverse by reflection, wgs = 2·gcj − transform(gcj); e.g. a
            // latitude of 31.000 whose forward shift is +0.002 gives transform latitude 31.002 and
            // output 62.000 − 31.002 = 30.998. This is exact only when the offset at the GCJ point
            // equals the offset at the true point, and outside the box the output equals the
            // input.
            Location gps = transform(lat, lon);
            double lontitude = lon * 2 - gps.Longitude;
            double latitude = lat * 2 - gps.Latitude;
            return new Location(latitude, lontitude);
        }
        /**
         * GCJ-02转换为BD-09
         *
         * @param gg_lat
         * @param gg_lon
         */
        public static Location gcj02_To_Bd09(double gg_lat, double gg_lon)
        {
            // x holds longitude and y latitude even though the parameters arrive latitude first;
            // the point is treated as a vector whose length z and angle theta get small sine and
            // cosine nudges before the fixed +0.0065 longitude and +0.006 latitude shift.
            double x = gg_lon, y = gg_lat;
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * xPi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * xPi);
            double bd_lon = z * Math.Cos(theta) + 0.0065;
            double bd_lat = z * Math.Sin(theta) + 0.006;
            return new Location(bd_lat, bd_lon);
        }
        /**
         * BD-09 转换洲GCJ-02
         *
         * @param bd_lat
         * @param bd_lon
         */
        public static Location bd09_To_Gcj02(double bd_lat, double bd_lon)
        {
            // Undoes gcj02_To_Bd09 step by step: the constant shift comes out first, then the
            // nudges are subtracted. This uses the same xPi as the forward direction, so keep both
            // in step.
            double x = bd_lon - 0.0065, y = bd_lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * xPi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * xPi);
            double gg_lon = z * Math.Cos(theta);
            double gg_lat = z * Math.Sin(theta);
            // Location takes latitude first, so the sine component leads.
            return new Location(gg_lat, gg_lon);
        }

        /**
         * (BD-09)-->84
         *
         * @param bd_lon
         * @param bd_lat
         * @return
         */
        public static Location bd09_To_Gps84(double bd_lat, double bd_lon)
        {
            // bd09_To_Gcj02 always builds a new Location, so gcj02 can be dereferenced directly
            // before the reflection inverse is applied.
            Location gcj02 = bd09_To_Gcj02(bd_lat, bd_lon);
            Location map84 = gcj_To_Gps84(gcj02.Latitude, gcj02.Longitude);
            return map84;

        }

        /**
         * 判断是否在国内，不在国内则不做偏移
         *
         * @param lat
         * @param lon
         * @return
         */
        public static bool outOfChina(double lat, double lon)
        {
            // Both ranges are inclusive, so lon 72.004 or lat 55.8271 counts as inside; lon 72.0
            // returns true at once, before latitude is checked.
            if (lon < 72.004 || lon > 137.8347)
            {
                return true;
            }
            if (lat < 0.8293 || lat > 55.8271)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same offset arithmetic as gps84_To_Gcj02, line for line, except that points outside the
        /// box come back unchanged instead of null; gcj_To_Gps84 depends on this pass-through, so
        /// the two copies need matching edits.
        /// </summary>
        public static Location transform(double lat, double lon)
        {
            if (outOfChina(lat, lon))
            {
                return new Location(lat, lon);
            }
            double dLat = transformLat(lon - 105.0, lat - 35.0);
            double dLon = transformLon(lon - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            double mgLat = lat + dLat;
            double mgLon = lon + dLon;
            return new Location(mgLat, mgLon);
        }
        public static double transformLat(double x, double y)
        {
            // Starts with a quadratic in the offsets plus a sqrt(|x|) term, then adds three groups
            // of sine waves, each weighted 2/3; transformLon has the same shape with different
            // coefficients and feeds x rather than y into its last two groups.
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * pi) + 40.0 * Math.Sin(y / 3.0 * pi)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * pi) + 320 * Math.Sin(y * pi / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        public static double transformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * pi) + 40.0 * Math.Sin(x / 3.0 * pi)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * pi) + 300.0 * Math.Sin(x / 30.0 * pi)) * 2.0 / 3.0;
            return ret;
        }

        /// <summary>
        /// Runs the point 31.426896, 119.496145 through a chain of conversions and keeps none of
        /// the results; the point lies inside the outOfChina box, so gps84_To_Gcj02 returns a
        /// Location rather than null and the later calls can read it.
        /// </summary>
        public static void mainDemo(String[] args)
        {
            //原始坐标
            Location Primary = new Location(31.426896, 119.496145);
            //原始坐标转国测局坐标
            Location gcj02 = gps84_To_Gcj02(Primary.Latitude, Primary.Longitude);
            //国测局坐标转原始坐标
            Location map84 = gcj_To_Gps84(gcj02.Latitude, gcj02.Longitude);
            //国测局坐标转百度坐标
            Location bd09 = gcj02_To_Bd09(gcj02.Latitude, gcj02.Longitude);
            //百度坐标转国测局坐标
            Location gcj02_2 = bd09_To_Gcj02(bd09.Latitude, bd09.Longitude);
        }
        /// <summary>
        /// Used by the GPS and GCJ-02 offset conversions. These are mutable public
        /// statics, so any assignment changes every result.
        /// </summary>
        public static double pi = 3.1415926535897932384626;
        /// <summary>
        /// a and ee are read only by the degree scaling in gps84_To_Gcj02 and transform.
        /// </summary>
        public static double a = 6378245.0;
        public static double ee = 0.00669342162296594323;

        public const string BAIDU_LBS_TYPE = "bd09ll";
        /// <summary>
        /// Equals pi*3000/180. This is the angle multiplier used by BD09ToGCJ02, bd09_To_Gcj02 and
        /// gcj02_To_Bd09, matching the x_pi used by bd_convent_gd and gd_convent_bd.
        /// </summary>
        private static double xPi = 52.35987755982988;
        /// <summary>
        /// Same arithmetic as bd09_To_Gcj02 but private and taking a Location; sine gives latitude
        /// and cosine longitude, to match Location's latitude-first order.
        /// </summary>
        private static Location BD09ToGCJ02(Location bdp)
        {
            double x = bdp.Longitude - 0.0065;
            double y = bdp.Latitude - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * xPi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * xPi);
            return new Location(z * Math.Sin(theta), z * Math.Cos(theta));
        }
        /**
         *  墨卡托 转 经纬度
         * @param mp
         * @return
         */
        private static Location convertMC2LL(Location mp)
        {
            // Each MCBAND threshold pairs with the MC2LL row at the same index, and each row holds
            // ten coefficients: two for the longitude line, seven for the latitude polynomial and
            // a divisor in the last slot.
            double[] MCBAND = { 12890594.86, 8362377.87, 5591021, 3481989.83, 1678043.12, 0.0 };
            double[][] MC2LL = new double[6][]
            {
                new double[] { 1.410526172116255e-8, 8.98305509648872e-6, -1.9939833816331, 200.9824383106796, -187.2403703815547, 91.6087516669843, -23.38765649603339, 2.57121317296198, -0.03801003308653, 1.73379812E7 },
                new double[] { -7.435856389565537e-9, 8.983055097726239e-6, -0.78625201886289, 96.32687599759846, -1.85204757529826, -59.36935905485877, 47.40033549296737, -16.50741931063887, 2.28786674699375, 1.026014486E7 },
                new double[] { -3.030883460898826e-8, 8.98305509983578e-6, 0.30071316287616, 59.74293618442277, 7.357984074871, -25.38371002664745, 13.45380521110908, -3.29883767235584, 0.32710905363475, 6.85681737E6 },
                new double[] { -1.981981304930552e-8, 8.983055099779535e-6, 0.03278182852591, 40.31678527705744, 0.65659298677277, -4.44255534477492, 0.85341911805263, 0.12923347998204, -0.04625736007561, 4.48277706E6 },
                new double[] { 3.09191371068437e-9, 8.983055096812155e-6, 6.995724062e-5, 23.10934304144901, -2.3663490511e-4, -0.6321817810242, -0.00663494467273, 0.03430082397953, -0.00466043876332, 2.5551644E6 },
                new double[] { 2.890871144776878e-9, 8.983055095805407e-6, -3.068298e-8, 7.47137025468032, -3.53937994e-6, -0.02145144861037, -1.234426596e-5, 1.0322952773e-4, -3.23890364e-6, 8.26088500E5 }
            };

            Location loc = new Location(Math.Abs(mp.Latitude), Math.Abs(mp.Longitude));
            double[] cF = null;
            // Thresholds fall from first to last, so the first one not above |latitude| picks the
            // row; e.g. 4,000,000 fails 12890594.86, 8362377.87 and 5591021 and stops at
            // 3481989.83, the fourth row. The last threshold is 0.0, so any non-negative value
            // finds a row.
            for (int cE = 0; cE < MCBAND.Length; cE++)
            {
                if (loc.Latitude >= MCBAND[cE])
                {
                    cF = MC2LL[cE];
                    break;
                }
            }
            if ((mp == null) || (cF == null))
            {
                return null;
            }

            // Longitude comes out linear in |mp.Longitude|; latitude is a sixth-degree polynomial
            // in cA, which is |mp.Latitude| scaled down by the row's last entry.
            double cB = cF[0] + cF[1] * Math.Abs(mp.Longitude);
            double cA = Math.Abs(mp.Latitude) / cF[9];
            double cC = cF[2] + cF[3] * cA + cF[4] * cA * cA + cF[5] * cA * cA * cA + cF[6] * cA * cA * cA * cA + cF[7] * cA * cA * cA * cA * cA + cF[8] * cA * cA * cA * cA * cA * cA;
            // Restores the quadrant signs that the Math.Abs calls above removed.
            cB *= mp.Longitude < 0 ? -1 : 1;
            cC *= mp.Latitude < 0 ? -1 : 1;
            return new Location(cC, cB);
        }
        /**
         * 百度地图 - 高德地图
         * @param location
         * @return {LngLat}
         */
        public static Location bd_convent_gd(Location location)
        {
            // Same BD-09 to GCJ-02 math as bd09_To_Gcj02 with its own x_pi literal; fAbsLon
            // carries the polar radius and fAbsLat the angle. Both outputs go through Math.Round
            // to six decimals, which by default rounds midpoints to even.
            double LlatLon_x = location.Longitude;
            double LlatLon_y = location.Latitude;
            double x_pi = 52.359877559829882;
            double x = LlatLon_x - 0.0065;
            double y = LlatLon_y - 0.006;
            double fAbsLon = Math.Pow(x * x + y * y, 0.5) - 0.00002 * Math.Sin(y * x_pi);
            double fAbsLat = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * x_pi);
            double tAbsLon = fAbsLon * Math.Cos(fAbsLat);
            return new Location(Math.Round(fAbsLon * Math.Sin(fAbsLat), 6), Math.Round(tAbsLon, 6));
        }

        /**
         * 高德地图 - 百度地图
         * @param location
         * @return {LngLat}
         */
        public static Location gd_convent_bd(Location location)
        {
            // Inverse of bd_convent_gd and the same math as gcj02_To_Bd09, rounded to six
            // decimals; x_pi agrees with xPi, so changing one without the other makes the two
            // method pairs disagree.
            double x_pi = 52.359877559829882;
            double x = location.Longitude;
            double y = location.Latitude;
            double fAbsLon = Math.Pow(x * x + y * y, 0.5) + 0.00002 * Math.Sin(y * x_pi);
            double fAbsLat = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * x_pi);
            double tAbsLon = fAbsLon * Math.Cos(fAbsLat) + 0.0065;
            return new Location(Math.Round(fAbsLon * Math.Sin(fAbsLat) + 0.006, 6), Math.Round(tAbsLon, 6));
        }

    }
}
