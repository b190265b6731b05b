/*
 * Plain data record pairing a location identifier with its sector identifier.
 */
namespace Model
{
    public class Location
    {
        public string id;
        public string sectorId;
    }
}
