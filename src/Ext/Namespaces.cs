// Namespaces that game files import without using a type from them.
namespace com.quaretra.superstar.app.util { }
namespace com.quaretra.superstar.client.util { }
namespace com.quaretra.superstar.app.preferences { }
namespace Ext.Unity3D { }
