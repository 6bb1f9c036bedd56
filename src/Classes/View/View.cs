// The view models clsVMParameterChanged, clsVMOptions and clsVMMainCntFullscreenContainer import
// QuaneVel.Classes.View, and clsVMAddinManager imports QuaneVel.Classes.View.GridControl. Nothing
// they use lives there any more (the grid control and its helpers are PWUtil.WPF's), so the two
// namespaces are only declared, for those imports.
namespace QuaneVel.Classes.View { }
namespace QuaneVel.Classes.View.GridControl { }
