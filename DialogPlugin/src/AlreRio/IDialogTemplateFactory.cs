using System;
using System.Collections.Generic;

namespace AlreRio
{
    /// <summary>
    /// Loads dialog templates and saves dialogs as templates; MDialogTemplateFactory implements it.
    /// </summary>
    public interface IDialogTemplateFactory
    {
        IDialogTemplate LoadTemplate(string fileName);
        bool SaveDialogAsTemplate(IDialog dialog, string filePath, string templateName, bool exportText, Dictionary<string, List<MTemplateParamInfo>> paramReplacements);
    }

    /// <summary>
    /// A loaded dialog template: its parameters and the dialog made from it.
    /// </summary>
    public interface IDialogTemplate
    {
        void GetTemplateParameters(List<MTemplateParamInfo> out_params);
        IDialog Instantiate(Dictionary<MTemplateParamInfo, string> paramValues);
    }
}
