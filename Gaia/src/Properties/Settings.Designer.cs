namespace Gaia.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.FormWindowState FormWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["FormWindowState"]));
            }
            set {
                this["FormWindowState"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int FormSizeWidth {
            get {
                return ((int)(this["FormSizeWidth"]));
            }
            set {
                this["FormSizeWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int FormSizeHeight {
            get {
                return ((int)(this["FormSizeHeight"]));
            }
            set {
                this["FormSizeHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("233")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SidePanelWidth {
            get {
                return ((int)(this["SidePanelWidth"]));
            }
            set {
                this["SidePanelWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SidePanelVisible {
            get {
                return ((bool)(this["SidePanelVisible"]));
            }
            set {
                this["SidePanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MapEffectsTime {
            get {
                return ((int)(this["MapEffectsTime"]));
            }
            set {
                this["MapEffectsTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public short NotesShowState {
            get {
                return ((short)(this["NotesShowState"]));
            }
            set {
                this["NotesShowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SpalshImageFile {
            get {
                return ((string)(this["SpalshImageFile"]));
            }
            set {
                this["SpalshImageFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CenterImage")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.PictureBoxSizeMode SplashImageImageMode {
            get {
                return ((global::System.Windows.Forms.PictureBoxSizeMode)(this["SplashImageImageMode"]));
            }
            set {
                this["SplashImageImageMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SplashImageShow {
            get {
                return ((bool)(this["SplashImageShow"]));
            }
            set {
                this["SplashImageShow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LegendPanelVisible {
            get {
                return ((bool)(this["LegendPanelVisible"]));
            }
            set {
                this["LegendPanelVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int LegendPanelWidth {
            get {
                return ((int)(this["LegendPanelWidth"]));
            }
            set {
                this["LegendPanelWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ExtendersIgnore {
            get {
                return ((string)(this["ExtendersIgnore"]));
            }
            set {
                this["ExtendersIgnore"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int NumOfBookmarks {
            get {
                return ((int)(this["NumOfBookmarks"]));
            }
            set {
                this["NumOfBookmarks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Bookmarks {
            get {
                return ((string)(this["Bookmarks"]));
            }
            set {
                this["Bookmarks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ToolbarsState {
            get {
                return ((string)(this["ToolbarsState"]));
            }
            set {
                this["ToolbarsState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string RecentSessions {
            get {
                return ((string)(this["RecentSessions"]));
            }
            set {
                this["RecentSessions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int NumOfRecentSession {
            get {
                return ((int)(this["NumOfRecentSession"]));
            }
            set {
                this["NumOfRecentSession"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3.1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal ExportFeaturesGMLVer {
            get {
                return ((decimal)(this["ExportFeaturesGMLVer"]));
            }
            set {
                this["ExportFeaturesGMLVer"] = value;
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ExtendersUpgrade {
            get {
                return ((string)(this["ExtendersUpgrade"]));
            }
            set {
                this["ExtendersUpgrade"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public ProxySettings ProxyConfig {
            get {
                return ((ProxySettings)(this["ProxyConfig"]));
            }
            set {
                this["ProxyConfig"] = value;
            }
        }
    }
}
