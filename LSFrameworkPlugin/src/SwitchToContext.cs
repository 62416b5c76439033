/*
 * A scope object. Constructed with true, it records the current resource and template bank types
 * and switches both to the global cache banks; Dispose restores the recorded values, resource bank
 * first. Constructed with false, it changes nothing and its Dispose restores nothing.
 */
using System;

using ls;

namespace DortaLor
{
    public class SwitchToContext : IDisposable
    {
        public SwitchToContext(bool bToCache)
        {
            m_IsSwitchedToCache = bToCache;

            if (bToCache)
            {
                // The bank types are stored as sbyte and cast back on restore. The round trip
                // keeps the value only while it fits the range -128 to 127.
                m_OldResourceBankType = (sbyte)ResourceManager.Instance.GetResourceBankType();
                m_OldTemplateBankType = (sbyte)TemplateManager.Instance.GetTemplateBankType();

                ResourceManager.Instance.SwitchResourceBank(EResourceBankType.eGlobalCache);
                TemplateManager.Instance.SetTemplateBankType(EGlobalTemplateBankType.eGE_CacheBank);
            }
        }

        private void Destroy()
        {
            if (m_IsSwitchedToCache)
            {
                sbyte nOldResBnkType = m_OldResourceBankType;
                ResourceManager.Instance.SwitchResourceBank((EResourceBankType)nOldResBnkType);

                sbyte nOldTemplateBnkType = m_OldTemplateBankType;
                TemplateManager.Instance.SetTemplateBankType((EGlobalTemplateBankType)nOldTemplateBnkType);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_IsSwitchedToCache;
        private sbyte m_OldResourceBankType;
        private sbyte m_OldTemplateBankType;
    }
}
