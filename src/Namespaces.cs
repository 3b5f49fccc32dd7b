// Namespaces that files of the game import but that hold none of the types they use
// (no package of the game fills them here): declared empty so the using directives resolve.
namespace BootCamp { }
namespace FootBallAppGame { }
namespace GCommon { }
namespace GCommon.Struct { }
namespace GLib { }
namespace GalaxyNet.Utils { }
namespace GalteNo { }
namespace GearCore { }
namespace JaldeLio { }
namespace JaldeLio.Table { }
namespace Mogo.Util { }
namespace Norvanex { }
namespace RaceCmd { }
namespace UtilityMethod { }
