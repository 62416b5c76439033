/*
 * Hands template loading and saving to MDialogTemplate's static methods; saving casts the dialog
 * to MDialog, so any other IDialog implementation throws InvalidCastException.
 */
using System;
using System.Collections.Generic;

namespace AlreRio
{
    public partial class MDialogTemplateFactory
    {
        public virtual IDialogTemplate LoadTemplate(string fileName)
        {
            return MDialogTemplate.Load(fileName);
        }

        public virtual bool SaveDialogAsTemplate(IDialog dialog, string filePath, string templateName, bool exportText, Dictionary<string, List<MTemplateParamInfo>> paramReplacements)
        {
            return MDialogTemplate.Save((MDialog)dialog, filePath, templateName, exportText, paramReplacements);
        }
    }
}
