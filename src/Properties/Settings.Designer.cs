namespace TASysTest.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ModelPath
        {
            get
            {
                return ((string)(this["ModelPath"]));
            }
            set
            {
                this["ModelPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4444")]
        public int ExamPort
        {
            get
            {
                return ((int)(this["ExamPort"]));
            }
            set
            {
                this["ExamPort"] = value;
            }
        }
    }
}
