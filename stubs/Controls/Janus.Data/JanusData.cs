// Stand-in for Janus data (Janus.Data): the grids import the namespace but use none of its types;
// this type only makes the namespace exist.
namespace Janus.Data
{
    internal static class JanusData
    {
    }
}
