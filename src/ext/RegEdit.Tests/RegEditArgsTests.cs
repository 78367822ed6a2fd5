/*
 * Feeds single arguments to RegEditArgs.SetArguments and inspects the parsed hive, the hive path
 * and the list of mistake messages, without touching the registry.
 */
using Microsoft.Win32;
using Xunit;

namespace GalvaBex
{
   public class RegEditArgsTests
   {
      [Theory]
      [InlineData("HKLM", "HKEY_LOCAL_MACHINE")]
      [InlineData("HKEY_LOCAL_MACHINE", "HKEY_LOCAL_MACHINE")]
      [InlineData("hkcu", "HKEY_CURRENT_USER")]
      [InlineData("HKEY_CURRENT_USER", "HKEY_CURRENT_USER")]
      [InlineData("HKCR", "HKEY_CLASSES_ROOT")]
      [InlineData("HKEY_CLASSES_ROOT", "HKEY_CLASSES_ROOT")]
      [InlineData("HKU", "HKEY_USERS")]
      [InlineData("HKEY_USERS", "HKEY_USERS")]
      [InlineData("HKCC", "HKEY_CURRENT_CONFIG")]
      [InlineData("HKEY_CURRENT_CONFIG", "HKEY_CURRENT_CONFIG")]
      public void PathPicksHiveAndHivePath(string hiveName, string rootName)
      {
         RegEditArgs ra = new RegEditArgs();
         // Short and long hive names are both accepted in any case, and the rest of the path after
         // the hive name becomes HivePath.
         ra.SetArguments(new[] { "/p:" + hiveName + @"\Software\Contoso" });

         Assert.Equal(rootName, ra.Hive.Name);
         Assert.Equal(@"Software\Contoso", ra.HivePath);
         Assert.Empty(ra.Exceptions);
      }

      [Theory]
      [InlineData("/k:", "Invalid or missing registry key: <null>")]
      [InlineData("/v:DWORD:XY", "Invalid DWORD value: DWORD:XY")]
      [InlineData(@"/p:HKXX\Software", "Invalid or missing registry hive: HKXX")]
      public void MistakesAreListed(string arg, string message)
      {
         RegEditArgs ra = new RegEditArgs();
         ra.SetArguments(new[] { arg });

         // Mistakes are collected as messages rather than thrown, and each of these bad arguments
         // adds exactly one.
         Assert.Equal(new[] { message }, ra.Exceptions);
      }
   }
}
