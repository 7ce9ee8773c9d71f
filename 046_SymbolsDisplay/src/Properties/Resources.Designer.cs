namespace SymbolsDisplay.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SymbolsDisplay.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ArrayDataTypeAddDimensionMenuItem {
            get {
                return ResourceManager.GetString("ArrayDataTypeAddDimensionMenuItem", resourceCulture);
            }
        }
        
        internal static string ArrayDimesionInfo_Order {
            get {
                return ResourceManager.GetString("ArrayDimesionInfo_Order", resourceCulture);
            }
        }
        
        internal static string DefinedBySystemItem {
            get {
                return ResourceManager.GetString("DefinedBySystemItem", resourceCulture);
            }
        }
        
        internal static string DeleteDataTypeMenuItem {
            get {
                return ResourceManager.GetString("DeleteDataTypeMenuItem", resourceCulture);
            }
        }
        
        internal static string DeleteGroupMenuItem {
            get {
                return ResourceManager.GetString("DeleteGroupMenuItem", resourceCulture);
            }
        }
        
        internal static string DeleteSymbolMenuItem {
            get {
                return ResourceManager.GetString("DeleteSymbolMenuItem", resourceCulture);
            }
        }
        
        internal static string FunctionBlockAddInOutFieldMenuItem {
            get {
                return ResourceManager.GetString("FunctionBlockAddInOutFieldMenuItem", resourceCulture);
            }
        }
        
        internal static string FunctionBlockAddInputFieldMenuItem {
            get {
                return ResourceManager.GetString("FunctionBlockAddInputFieldMenuItem", resourceCulture);
            }
        }
        
        internal static string FunctionBlockAddOutputFieldMenuItem {
            get {
                return ResourceManager.GetString("FunctionBlockAddOutputFieldMenuItem", resourceCulture);
            }
        }
        
        internal static string FunctionBlockAddParameterMenuItem {
            get {
                return ResourceManager.GetString("FunctionBlockAddParameterMenuItem", resourceCulture);
            }
        }
        
        internal static string GeneratedItem {
            get {
                return ResourceManager.GetString("GeneratedItem", resourceCulture);
            }
        }
        
        internal static string MoveGroupUpMenuItem {
            get {
                return ResourceManager.GetString("MoveGroupUpMenuItem", resourceCulture);
            }
        }
        
        internal static string NewArrayMenuItem {
            get {
                return ResourceManager.GetString("NewArrayMenuItem", resourceCulture);
            }
        }
        
        internal static string NewEnumerationMenuItem {
            get {
                return ResourceManager.GetString("NewEnumerationMenuItem", resourceCulture);
            }
        }
        
        internal static string NewFunctionBlockMenuItem {
            get {
                return ResourceManager.GetString("NewFunctionBlockMenuItem", resourceCulture);
            }
        }
        
        internal static string NewGroupMenuItem {
            get {
                return ResourceManager.GetString("NewGroupMenuItem", resourceCulture);
            }
        }
        
        internal static string NewNamedTypeMenuItem {
            get {
                return ResourceManager.GetString("NewNamedTypeMenuItem", resourceCulture);
            }
        }
        
        internal static string NewStructureMenuItem {
            get {
                return ResourceManager.GetString("NewStructureMenuItem", resourceCulture);
            }
        }
        
        internal static string NewSymbolMenuItem {
            get {
                return ResourceManager.GetString("NewSymbolMenuItem", resourceCulture);
            }
        }
        
        internal static string StructureDataTypeAddFieldMenuItem {
            get {
                return ResourceManager.GetString("StructureDataTypeAddFieldMenuItem", resourceCulture);
            }
        }
        
        internal static string UserDefinedItem {
            get {
                return ResourceManager.GetString("UserDefinedItem", resourceCulture);
            }
        }
        
        internal static string CollapseTree {
            get {
                return ResourceManager.GetString("CollapseTree", resourceCulture);
            }
        }
        
        internal static string ExpendTree {
            get {
                return ResourceManager.GetString("ExpendTree", resourceCulture);
            }
        }
    }
}
