// Stand-in for Starscene's Vectrosity: the namespace UiMilitaryUnitBuyWindow imports. The game's files
// call nothing in it, so it holds only the VectorLine class.
namespace Vectrosity
{
    public class VectorLine
    {
    }
}
