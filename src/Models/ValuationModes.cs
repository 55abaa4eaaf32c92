/*
 * Three valuation network modes: internet, single-server LAN and multi-server LAN.
 */
namespace ePen.Models
{
    public enum ValuationModes
    {
        Internet = 1,
        SingleServerLAN = 2,
        MultiServerLAN = 3,
    }
}
