/*
 * Declares two settings holder classes whose constructors and setting-change and saving handlers
 * have empty bodies, so none of them reads or changes any setting.
 */
using System.Configuration;

namespace Talrilia.IxriTix.Properties 
{
    /// <summary>
    /// Base instantiation for Settings for the IxriTix library
    /// </summary>
    public abstract class Settings
    {
        private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e) 
        {
        }
        
        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e) 
        {
        }

        /// <summary>
        /// Protected, so an instance exists only through a derived class.
        /// </summary>
        protected Settings()
        {
        }
    }
}

namespace IxriTix
{
    /// <summary>
    /// Lives in a top-level IxriTix namespace, apart from Talrilia.IxriTix.
    /// </summary>
    internal sealed class IxriTix
    {
        public IxriTix()
        {
        }

        private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
