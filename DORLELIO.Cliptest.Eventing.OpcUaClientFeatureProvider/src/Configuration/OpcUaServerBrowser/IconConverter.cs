/*
 * Converts a NodeViewModel into a pack URI for the icon that matches its node type, for use in WPF
 * bindings. The node type picks a file name under a fixed asset folder, and object and variable
 * nodes are split further by the root and property flags. If the chosen resource does not exist,
 * the error icon is used. Input that is not a node, and any exception, returns the error icon's
 * relative path without the pack prefix.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.UA.Opc.Client.Extended.Enums;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
    public class IconConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Relative folder of the icons inside this assembly. It is the same string checked by
            // ResourceExists and appended to the pack prefix.
            var imagePath = "configuration/opcuaserverbrowser/assets/opcimages/";
            // Despite its name, this starts as the error icon and is overwritten below with the
            // icon chosen for the node type.
            var imagePathNotFound = imagePath + "opc_error.png";
            try
            {
                if (value is null || value is not NodeViewModel node)
                {
                    return imagePathNotFound;
                }

                switch (node.NodeType)
                {
                    case NodeTypes.Unknown:
                        imagePathNotFound = imagePath + "opc_warning.png";
                        break;
                    case NodeTypes.Object:
                        // Root objects show as folders and all other objects get the object icon.
                        imagePathNotFound = node.IsRootNode
                            ? imagePath + "opc_treefolder.png"
                            : imagePath + "opc_object.png";
                        break;

                    case NodeTypes.Variable:
                        // For example, a variable node with HasProperty true gets
                        // opc_property.png, and one without it gets opc_variable.png.
                        imagePathNotFound = node.HasProperty
                            ? imagePath + "opc_property.png"
                            : imagePath + "opc_variable.png";
                        break;
                    case NodeTypes.Method:
                        imagePathNotFound = imagePath + "opc_method.png";
                        break;

                    case NodeTypes.ObjectType:
                        imagePathNotFound = imagePath + "opc_objecttype.png";
                        break;

                    case NodeTypes.VariableType:
                        imagePathNotFound = imagePath + "opc_variabletype.png";
                        break;

                    case NodeTypes.ReferenceType:
                        imagePathNotFound = imagePath + "opc_reftype.png";
                        break;

                    case NodeTypes.DataType:
                        imagePathNotFound = imagePath + "opc_datatype.png";
                        break;

                    case NodeTypes.View:
                        imagePathNotFound = imagePath + "opc_view.png";
                        break;

                    // Any NodeTypes value not listed above falls back to the error icon.
                    default:
                        imagePathNotFound = imagePath + "opc_error.png";
                        break;
                }

                // The check uses the relative path. If, say, opc_view.png is not a resource, a
                // View node shows opc_error.png instead.
                var imageToUse = !ResourcesHelper.ResourceExists(imagePathNotFound)
                    ? imagePath + "opc_error.png"
                    : imagePathNotFound;

                // The pack prefix with the component path makes the icon resolve inside this
                // assembly, whichever assembly hosts the view.
                return "pack://application:,,,/DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider;component/" +
                       imageToUse;
            }
            catch (Exception)
            {
                return imagePath + "opc_error.png";
            }

        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Converting back is not supported in a useful way; it always returns an empty string.
            return "";
        }
    }
}
