using System.Reflection;

// Application.ProductName names the customised-files folder (ZipCtrl: <shared documents>\SOLVIMEX
// TEC\<ProductName>), the folder ApplicationConfiguration reads the customised files from.
[assembly: AssemblyTitle("BCP Setting Tool")]
[assembly: AssemblyProduct("BCP Setting Tool")]
