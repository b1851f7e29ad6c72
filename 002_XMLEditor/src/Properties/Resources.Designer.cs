namespace XML_Editor.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("XML_Editor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BASIC_DOWNLOAD {
            get {
                return ResourceManager.GetString("BASIC_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string BONDING_LIST {
            get {
                return ResourceManager.GetString("BONDING_LIST", resourceCulture);
            }
        }
        
        internal static string FIRMWARE_DOWNLOAD {
            get {
                return ResourceManager.GetString("FIRMWARE_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string HEADER_TITLE {
            get {
                return ResourceManager.GetString("HEADER_TITLE", resourceCulture);
            }
        }
        
        internal static string HTML_ROM_LIST {
            get {
                return ResourceManager.GetString("HTML_ROM_LIST", resourceCulture);
            }
        }
        
        internal static string INTERFACE_TITLE {
            get {
                return ResourceManager.GetString("INTERFACE_TITLE", resourceCulture);
            }
        }
        
        internal static string LISTVIEW_TITLE {
            get {
                return ResourceManager.GetString("LISTVIEW_TITLE", resourceCulture);
            }
        }
        
        internal static string MENU_TITLE {
            get {
                return ResourceManager.GetString("MENU_TITLE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_TITLE {
            get {
                return ResourceManager.GetString("MESSAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string PRINT_SPEED_TITLE {
            get {
                return ResourceManager.GetString("PRINT_SPEED_TITLE", resourceCulture);
            }
        }
        
        internal static string RESTORE_MESSAGE {
            get {
                return ResourceManager.GetString("RESTORE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string SECURITY_ITEM_TITLE {
            get {
                return ResourceManager.GetString("SECURITY_ITEM_TITLE", resourceCulture);
            }
        }
        
        internal static string TEST_PRINT_TITLE {
            get {
                return ResourceManager.GetString("TEST_PRINT_TITLE", resourceCulture);
            }
        }
        
        internal static string VIEW_TITLE {
            get {
                return ResourceManager.GetString("VIEW_TITLE", resourceCulture);
            }
        }
        
        internal static string Z_MODE_FONT_LIST {
            get {
                return ResourceManager.GetString("Z_MODE_FONT_LIST", resourceCulture);
            }
        }
    }
}
