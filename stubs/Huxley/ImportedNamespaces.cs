// Stand-in: platform namespaces that the code imports but from which it uses no type (a using
// directive needs the namespace to exist).
namespace VALNEVIK.Huxley.API.Security { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.BusinessLayer { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.BusinessLayer.API { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.BusinessLayer.API.Security { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.BusinessComponent.Utilities { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.QueryExpressions { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.QueryExpressions.Fluent { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Core.Entities { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Core.ValueObjects { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.Core.Authentication { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Enums.Payroll { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Services { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Core.Mathematics { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Core.Exceptions { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.Core.Exceptions { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.BusinessLayer.Utilities { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Client { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Database.Utilities { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Services.Core { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Services.Queries { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Utilities.DTO { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Utilities.DTO.Events.BusinessEventBase { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.API.Utilities.DTO.Request { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.Configuration.API { internal static class NamespaceMarker { } }
namespace VALNEVIK.Huxley.Configuration.API.Keys { internal static class NamespaceMarker { } }
