// Namespaces that some game files import without using any of their types.
namespace Common.Constants { }
namespace PriveLio.Bubble { }
namespace PriveLio.Fading { }
