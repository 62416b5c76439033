using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.WorldOutliner.MVVM.Views;
using BelraLor.Attributes;

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels
{
    /// <summary>
    /// ModelType links this view model to DecalEntity; changing the constructor's parameters can
    /// break its reflective creation.
    /// </summary>
    [ModelType(typeof(DecalEntity))]
    public sealed class DecalEntityViewModel : EntityViewModel
    {
        #region Construction

        /// <summary>
        /// Should be invoked via dynamic reflection during initialization.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        public DecalEntityViewModel(EntityViewModel parent, Entity item)
            : base(parent, item) { }

        #endregion
    }
}
