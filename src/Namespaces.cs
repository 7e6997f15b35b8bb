// Namespaces that files name in a using directive and that hold no type the game needs.
namespace Game { }
namespace PriveLio.Context { }
namespace PriveLio.Data { }
namespace PriveLio.Component { }
namespace PriveLio.EventSystem { }
namespace PriveLio.Extension { }
namespace PriveLio.Logic.Tutorial { }
namespace DWUtil { }
namespace DWUtil.Logic { }
namespace DWUtil.GposSystem { }
namespace DWUtil.Extension { }
