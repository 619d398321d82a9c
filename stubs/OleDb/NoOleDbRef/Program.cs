// Build step of the OLE DB stand-in (not a product part): copies the reference System.Data.dll (args[0])
// to args[1] with the types of its namespace System.Data.OleDb made non-public, so that the parts compile
// against the stand-in's System.Data.OleDb assembly while the rest of System.Data stays the reference's.
using System.IO;
using System.Linq;
using Mono.Cecil;

ModuleDefinition module = ModuleDefinition.ReadModule(args[0]);
foreach (TypeDefinition type in module.Types.Where(t => t.Namespace == "System.Data.OleDb"))
{
    type.IsPublic = false;
}
Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[1])));
module.Write(args[1]);
