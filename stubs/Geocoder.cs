// Stand-in for an address search server: a small list of addresses around Fécamp, searched word by word.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class Geocoder
{
    private static readonly string[] sAddresses =
    {
        "Office de Tourisme, Fécamp;49.7592;0.3727",
        "Palais Bénédictine, Fécamp;49.7571;0.3789",
        "Abbatiale de la Trinité, Fécamp;49.7553;0.3817",
        "Gare, Fécamp;49.7546;0.3844",
        "Plage, Fécamp;49.7600;0.3700",
        "Les Pêcheries, Fécamp;49.7605;0.3757",
        "Cap Fagnet, Fécamp;49.7680;0.3865",
        "Mairie, Saint-Léonard;49.7420;0.3620",
        "Plage, Yport;49.7383;0.3147",
        "Place Foch, Étretat;49.7067;0.2047",
        "Falaise d'Aval, Étretat;49.7078;0.1997",
        "Abbaye, Valmont;49.7470;0.5120",
    };

    public static List<(string Label, double Latitude, double Longitude)> Search(string pText)
    {
        string[] lWords = (pText ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return sAddresses.Select(pLine => pLine.Split(';'))
            .Where(pFields => lWords.Length > 0 && lWords.All(pWord => CultureInfo.InvariantCulture.CompareInfo.IndexOf(pFields[0], pWord, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0))
            .Select(pFields => (pFields[0], double.Parse(pFields[1], CultureInfo.InvariantCulture), double.Parse(pFields[2], CultureInfo.InvariantCulture)))
            .ToList();
    }
}
