// Namespaces of this program that some files import but from which they use no type.
namespace VALNEVIK.JalviBex.Services.Utilities { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Payroll { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.BusinessLayer.Core.Exceptions { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.QueryRepository.QueryObjects { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.Utilities.Utilities { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PeriodClosingValidation { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.API.Protocol.Company { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.Dynamic.Entities.Projections { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.BusinessLayer.Base.Services { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.QueryRepository.Integration { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.API.Query.ScopedValues { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.QueryRepository.Order { internal static class NamespaceMarker { } }
namespace VALNEVIK.JalviBex.QueryRepository.Quote { internal static class NamespaceMarker { } }
