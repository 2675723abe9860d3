/*
 * Turns two boolean bindings into a Visibility. The first flag false collapses the element, and
 * the parameter decides what the second flag does. Any other input shape leaves it visible.
 */
using System.Globalization;
using System.Windows.Data;
namespace DORLELIO.Cliptest.ViewClient.GUI.Converters;
using System;using System.Windows;
public class AuthenticationToVisibilityConverter:IMultiValueConverter{public object Convert(object[]values,Type targetType,object parameter,CultureInfo culture){object visibility;if(values==null||values.Length==0){visibility=Visibility.Visible;}else switch(values.Length==2&&values[0] is bool&&values[1] is bool){
// With the first flag true, "RoleForgeChecks" hides on a true second flag and "CancelRoleForge"
// shows only then; other parameters stay visible.
case true:switch((bool)values[0]){case false:visibility=Visibility.Collapsed;break;default:switch(parameter?.ToString()){case"RoleForgeChecks":visibility=(bool)values[1]?Visibility.Collapsed:Visibility.Visible;break;case"CancelRoleForge":visibility=(bool)values[1]?Visibility.Visible:Visibility.Collapsed;break;default:visibility=Visibility.Visible;break;}break;}break;

default:visibility=Visibility.Visible;break;}return visibility;}public object[]ConvertBack(object value,Type[]targetTypes,object parameter,CultureInfo culture){throw new NotSupportedException();}}
