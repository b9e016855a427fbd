/*
 * Both directions share cone constants that the static constructor derives from the ellipsoid and
 * the two standard parallels: the exponent sN, the constant sC and sYs, the Y of the cone's apex.
 * Forward conversion goes through the isometric latitude. The inverse recovers latitude from it
 * with a fixed ten-step iteration.
 */
using System;

// Lambert 93 (GRS80, origin 3°E 46°30'N, parallels 44° and 49°) to and from WGS84, after IGN's formulas.
public static class Conversion
{
    private const double A = 6378137;
    private const double E = 0.0818191910428158;
    private const double X0 = 700000;
    private const double Y0 = 6600000;
    private static readonly double sLongitude0 = Radians(3);
    private static readonly double sN;
    private static readonly double sC;
    private static readonly double sYs;

    static Conversion()
    {
        double lPhi1 = Radians(44);
        double lPhi2 = Radians(49);
        // sN makes the cone fit both standard parallels: it is the log ratio of their radii
        // divided by the difference of their isometric latitudes.
        sN = Math.Log(Normal(lPhi2) * Math.Cos(lPhi2) / (Normal(lPhi1) * Math.Cos(lPhi1))) / (Isometric(lPhi1) - Isometric(lPhi2));
        sC = Normal(lPhi1) * Math.Cos(lPhi1) / sN * Math.Exp(sN * Isometric(lPhi1));
        sYs = Y0 + sC * Math.Exp(-sN * Isometric(Radians(46.5)));
    }

    public static GPSCoords WGS84ToLambert93(GPSCoords pCoords)
    {
        // lR is the distance from the apex and lGamma the angle from the central meridian; a
        // longitude of exactly 3° gives lGamma 0, so X is exactly 700000.
        double lR = sC * Math.Exp(-sN * Isometric(Radians(pCoords.latitude)));
        double lGamma = sN * (Radians(pCoords.longitude) - sLongitude0);
        return new GPSCoords(X0 + lR * Math.Sin(lGamma), sYs - lR * Math.Cos(lGamma));
    }

    public static GPSCoords Lambert93ToWGS84(GPSCoords pCoords)
    {
        double lDx = pCoords.longitude - X0;
        double lDy = sYs - pCoords.latitude;
        // The distance from the apex gives back the isometric latitude, undoing the formula for lR
        // in WGS84ToLambert93.
        double lIsometric = -Math.Log(Math.Sqrt(lDx * lDx + lDy * lDy) / sC) / sN;
        // The first guess is the spherical inverse (eccentricity 0), and each of the ten fixed
        // passes corrects it for the eccentricity; there is no tolerance test.
        double lPhi = 2 * Math.Atan(Math.Exp(lIsometric)) - Math.PI / 2;
        for (int i = 0; i < 10; i++)
        {
            double lESin = E * Math.Sin(lPhi);
            lPhi = 2 * Math.Atan(Math.Pow((1 + lESin) / (1 - lESin), E / 2) * Math.Exp(lIsometric)) - Math.PI / 2;
        }
        // Atan(lDx / lDy) gives back lGamma, and the result is built longitude first, as GPSCoords
        // expects.
        return new GPSCoords((sLongitude0 + Math.Atan(lDx / lDy) / sN) * 180 / Math.PI, lPhi * 180 / Math.PI);
    }

    private static double Radians(double pDegrees)
    {
        return pDegrees * Math.PI / 180;
    }

    private static double Normal(double pPhi)
    {
        return A / Math.Sqrt(1 - E * E * Math.Sin(pPhi) * Math.Sin(pPhi));
    }

    private static double Isometric(double pPhi)
    {
        double lESin = E * Math.Sin(pPhi);
        return Math.Log(Math.Tan(Math.PI / 4 + pPhi / 2) * Math.Pow((1 - lESin) / (1 + lESin), E / 2));
    }
}
