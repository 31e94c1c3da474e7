// Namespaces that some minigame files name in a `using` but from which nothing is used.
// They are declared empty so that those `using` lines compile.
namespace Common.Function { }
namespace Common.UI { }
namespace OBVIVEX_Vew { }
namespace OBVIVEX_DataSave { }
namespace NL.Module.Sound { }
