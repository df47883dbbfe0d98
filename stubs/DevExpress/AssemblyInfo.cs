// Stand-in for the DevExpress libraries: maps the DevExpress XAML namespace URIs to the stand-in's
// CLR namespaces, so the program's XAML compiles unchanged against this assembly.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.DateNavigator")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/printing", "DevExpress.Xpf.Printing")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/scheduling", "DevExpress.Xpf.Scheduling")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/richedit", "DevExpress.Xpf.RichEdit")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/office", "DevExpress.Xpf.Office.UI")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/charts", "DevExpress.Xpf.Charts")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/pivotgrid", "DevExpress.Xpf.PivotGrid")]
