// Bridador.Survey.GIS: MetaInfoMdbOper.cs imports this namespace and uses none of its types,
// so it is declared here and holds nothing.
namespace Bridador.Survey.GIS
{
}
