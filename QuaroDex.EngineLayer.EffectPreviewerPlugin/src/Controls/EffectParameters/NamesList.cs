/*
 * Shows an effect's components, modules, attributes and parameters as one flat list of
 * ExpandableListItems and turns clicks and the Delete key into commands. The owning view is found
 * by walking up the control parents; it supplies the effect document, its command history and the
 * stored scroll offset. UpdateControl rebuilds the items from the effect tree, honouring each
 * component's and module's IsCollapsed flag, then stacks them in rows. Arrow clicks toggle
 * collapse, item clicks change selection, and Delete resets the selected attribute or parameter to
 * its default, each through a command.
 */
using System.Windows.Forms;
using UiLibrary.Commands;
using UiLibrary.Controls;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Views;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters
{
    /// <summary>
    /// Effect component, module and attribute names list
    /// </summary>
    internal sealed class NamesList : ExpandableList
    {
        #region Properties

        /// <summary>
        /// Walks from this control up through OwnerOf until it meets a ScrollableDocumentView,
        /// returning null when the chain ends without one.
        /// </summary>
        private ScrollableDocumentView View
        {
            get
            {
                var control = (Control)this;
                while (control != null)
                {
                    var scrollableDocumentView = control as ScrollableDocumentView;
                    if (scrollableDocumentView != null)
                    {
                        return scrollableDocumentView;
                    }
                    control = OwnerOf(control);
                }
                return null;
            }
        }

        /// <summary>
        /// The offset is kept on the view rather than on the list; without a view it reads as 0 and
        /// writes are dropped.
        /// </summary>
        protected override int ScrollOffset
        {
            get { return View?.ExpandableListScrollOffset ?? 0; }
            set
            {
                var documentView = View;
                if (documentView != null)
                {
                    documentView.ExpandableListScrollOffset = value;
                }
            }
        }

        /// <summary>
        /// Null when there is no view or when the view found is not an EffectInstanceView.
        /// </summary>
        private EffectInstanceView EffectInstanceView => View as EffectInstanceView;

        #endregion

        #region Help methods

        /// <summary>
        /// Normally the parent control; when the parent is a DockContent hosted in a
        /// DocumentViewManager, the walk jumps to the manager's first view instead, or to null when
        /// it has none, which ends the loop in View.
        /// </summary>
        private Control OwnerOf(Control c)
        {
            var content = c.Parent as DockContent;
            if (content != null)
            {
                var manager = content.DockPanel as DocumentViewManager;
                if (manager != null)
                {
                    return manager.Views.FirstOrDefault();
                }
            }
            return c.Parent;
        }

        #endregion

        #region Manipulators

        /// <summary>
        /// Items must be rebuilt before UpdateLayout, which positions whatever Items holds at that
        /// moment.
        /// </summary>
        public void UpdateControl()
        {
            UpdateItems();
            UpdateLayout();
        }

        #endregion

        #region Help methods

        /// <summary>
        /// Rebuilds Items depth-first: each component, then, if it is expanded, its modules, and
        /// for each expanded module its attributes, each followed directly by all of its
        /// parameters. Parameters have no collapse level of their own. With no EffectInstanceView
        /// the list stays empty.
        /// </summary>
        private void UpdateItems()
        {
            Items.Clear();
            if (EffectInstanceView != null)
            {
                EffectInstanceView.EffectInstanceDoc.Effect.Components.ForEach(component =>
                {
                    var componentListItem = NamesListHelper.CreateComponentItem(component);
                    componentListItem.LeftArrowClicked += (sender, args) =>
                    {
                        // The handler reads the model object back from the clicked item's data
                        // field.
                        ChangeComponentCollapseState((sender as ExpandableListItem)?.data as Component);
                    };
                    Items.Add(componentListItem);
                    if (!component.IsCollapsed)
                    {
                        component.Modules.ForEach(module =>
                        {
                            var moduleListItem = NamesListHelper.CreateModuleItem(module);
                            moduleListItem.LeftArrowClicked += (sender, args) =>
                            {
                                ChangeModuleCollapseState((sender as ExpandableListItem)?.data as Module);
                            };
                            Items.Add(moduleListItem);
                            if (!module.IsCollapsed)
                            {
                                module.Attributes.ForEach(attribute =>
                                {
                                    var attributeListItem = NamesListHelper.CreateAttributeItem(attribute);
                                    attributeListItem.ItemClicked += (sender, args) =>
                                    {
                                        SelectAttribute((sender as ExpandableListItem)?.data as ModuleAttribute);
                                    };
                                    Items.Add(attributeListItem);
                                    attribute.Parameters.ForEach(parameter =>
                                    {
                                        var parameterListItem = NamesListHelper.CreateParameterItem(parameter);
                                        parameterListItem.ItemClicked += (sender, args) =>
                                        {
                                            SelectParameter((sender as ExpandableListItem)?.data as ModuleAttributeParameter);
                                        };
                                        Items.Add(parameterListItem);
                                    });
                                });
                            }
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Chooses the command from the current flag: an expanded component gets
        /// CollapseComponentCommand, a collapsed one ExpandComponentCommand, and it runs through
        /// the effect document's command history.
        /// </summary>
        private void ChangeComponentCollapseState(Component component)
        {
            var commands = EffectInstanceView.EffectInstanceDoc.Commands;
            Command command;
            if (!component.IsCollapsed)
            {
                command = new CollapseComponentCommand(component);
            }
            else
            {
                command = new ExpandComponentCommand(component);
            }
            commands.Do(command);
        }

        /// <summary>
        /// Same choice as for components, applied to a module's IsCollapsed flag.
        /// </summary>
        private void ChangeModuleCollapseState(Module module)
        {
            var commands = EffectInstanceView.EffectInstanceDoc.Commands;
            Command command;
            if (!module.IsCollapsed)
            {
                command = new CollapseModuleCommand(module);
            }
            else
            {
                command = new ExpandModuleCommand(module);
            }
            commands.Do(command);
        }

        /// <summary>
        /// Only attributes without parameters can be selected, and a click on one already selected
        /// does nothing. Otherwise every current selection is cleared first, so at most one
        /// attribute or parameter ends up selected, and each deselect is its own command. Example:
        /// with parameter P selected, clicking attribute A issues Deselect(P) and then Select(A).
        /// </summary>
        private void SelectAttribute(ModuleAttribute attribute)
        {
            if (!attribute.HasParameters && !attribute.IsSelected)
            {
                DeselectAll();
                EffectInstanceView.EffectInstanceDoc.Commands.Do(new SelectModuleAttributeCommand(attribute));
            }
        }

        /// <summary>
        /// Same rule as for attributes, without the HasParameters check.
        /// </summary>
        private void SelectParameter(ModuleAttributeParameter parameter)
        {
            if (!parameter.IsSelected)
            {
                DeselectAll();
                EffectInstanceView.EffectInstanceDoc.Commands.Do(new SelectModuleAttributeParameterCommand(parameter));
            }
        }

        /// <summary>
        /// Delete resets the selected value before the key event reaches the base list.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                SetDefaultValue();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// A resize rebuilds and re-stacks the rows, and Invalidate makes them repaint.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            UpdateControl();
            Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Stacks rows from the client top minus the view's scroll offset: each row is 18 px high
        /// and the next starts 19 px lower, and every Top-bordered item except the first gets 5 px
        /// more above it. Example: items Top, plain, Top with offset 10 land at -10, 9 and 33.
        /// </summary>
        private void UpdateLayout()
        {
            var first = true;
            var top = View == null ? 0 : ClientRectangle.Top - View.ExpandableListScrollOffset;
            Items.ForEach(item =>
            {
                if (item.Border == ExpandableListItem.BorderStyle.Top)
                {
                    if (!first)
                    {
                        top += 5;
                    }
                    else
                    {
                        first = false;
                    }
                }
                item.Bounds = new System.Drawing.Rectangle(ClientRectangle.Left, top,
                    ClientRectangle.Width, 18);
                top += 19;
            });
        }

        /// <summary>
        /// Visits every attribute and parameter in the effect and issues a separate deselect
        /// command for each one currently selected, all on the effect document's history.
        /// </summary>
        private void DeselectAll()
        {
            EffectInstanceView.EffectInstanceDoc.Effect.Components.ForEach(c =>
            {
                c.Modules.ForEach(m =>
                {
                    m.Attributes.ForEach(a =>
                    {
                        if (a.IsSelected)
                        {
                            EffectInstanceView.EffectInstanceDoc.Commands.Do(new DeselectModuleAttributeCommand(a));
                        }
                        a.Parameters.ForEach(p =>
                        {
                            if (p.IsSelected)
                            {
                                EffectInstanceView.EffectInstanceDoc.Commands.Do(new DeselectModuleAttributeParameterCommand(p));
                            }
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Looks first for a selected attribute without parameters, then for any selected
        /// parameter, taking the first match in component, module, attribute order. The reset
        /// command goes to View.WorkingDocument's history rather than EffectInstanceDoc's. Nothing
        /// happens when nothing is selected.
        /// </summary>
        private void SetDefaultValue()
        {
            var attribute = EffectInstanceView.EffectInstanceDoc.Effect.Components.
                SelectMany(c => c.Modules).
                SelectMany(m => m.Attributes).
                FirstOrDefault(a => !a.HasParameters && a.IsSelected);
            if (attribute != null)
            {
                View.WorkingDocument.Commands.Do(new SetDefaultModuleAttributeValueCommand(attribute));
            }
            else
            {
                var parameter = EffectInstanceView.EffectInstanceDoc.Effect.Components.
                    SelectMany(c => c.Modules).
                    SelectMany(m => m.Attributes).
                    SelectMany(a => a.Parameters).
                    FirstOrDefault(p => p.IsSelected);
                if (parameter != null)
                {
                    View.WorkingDocument.Commands.Do(new SetDefaultModuleAttributeParameterValueCommand(parameter));
                }
            }
        }
        #endregion
    }
}
