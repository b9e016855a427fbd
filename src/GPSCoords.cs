// WGS84 degrees, or Lambert 93 metres where longitude is X and latitude is Y.
public struct GPSCoords
{
    public double longitude;

    public double latitude;

    public GPSCoords(double pLongitude, double pLatitude)
    {
        longitude = pLongitude;
        latitude = pLatitude;
    }
}
