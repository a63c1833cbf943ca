// The scenes import these parts of the larger game; nothing in this folder uses their types, so
// they are declared empty to keep those using lines valid.
namespace Game.Contents { }
namespace Game.Core.Popup { }
namespace Game.Core.ResLoader { }
namespace Game.Core.UI { }
