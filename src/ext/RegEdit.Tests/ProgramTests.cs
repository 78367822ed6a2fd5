/*
 * Runs the built RegEdit.exe against a scratch key under HKEY_CURRENT_USER and checks both the
 * exit code and what reached the registry: 0 after a write, 1 when the arguments hold a mistake
 * and nothing is written, and 2 for a failed run.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;

namespace GalvaBex
{
   public class ProgramTests : IDisposable
   {
      const string TestKey = @"Software\GalvaBex.RegEdit.Tests";

      // Run starts the built RegEdit.exe silently with the given arguments and returns its exit code.
      // Paths are quoted, as Mono splits the arguments the way a Unix shell does.
      static int Run(string arguments)
      {
         ProcessStartInfo start = new ProcessStartInfo(typeof(RegEditArgs).Assembly.Location, "/s " + arguments);
         start.UseShellExecute = false;

         using (Process process = Process.Start(start))
         {
            process.WaitForExit();
            return process.ExitCode;
         }
      }

      public void Dispose()
      {
         // Passing false avoids an exception when nothing was created, and xUnit calls this after
         // each test.
         Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
      }

      [Fact]
      public void WritesStringValueWithoutQuotes()
      {
         // After the backslash-escaped quotes are parsed, the process receives /v:"Hello world",
         // so the stored value must lack the surrounding quotes.
         Assert.Equal(0, Run(@"""/p:HKCU\" + TestKey + @"\String"" /k:Name ""/v:\""Hello world\"""""));

         using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestKey + @"\String"))
            Assert.Equal("Hello world", key.GetValue("Name"));
      }

      [Fact]
      public void WritesDwordValue()
      {
         // The digits after DWORD: are read as hex, so 1F gives 31.
         Assert.Equal(0, Run(@"""/p:HKEY_CURRENT_USER\" + TestKey + @"\Dword"" /k:Count /v:DWORD:1F"));

         using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestKey + @"\Dword"))
         {
            Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Count"));
            Assert.Equal(31, key.GetValue("Count"));
         }
      }

      [Fact]
      public void CreatesKeyWithoutValue()
      {
         Assert.Equal(0, Run(@"""/p:HKCU\" + TestKey + @"\Empty\Child"""));

         using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TestKey + @"\Empty\Child"))
            Assert.Empty(key.GetValueNames());
      }

      [Fact]
      public void MistakesEndWithExitCodeOneAndWriteNothing()
      {
         // Neither the unknown hive nor the non-hex digits may create even the parent key.
         Assert.Equal(1, Run(@"""/p:HKXX\" + TestKey + @""" /k:Name /v:x"));
         Assert.Equal(1, Run(@"""/p:HKCU\" + TestKey + @""" /k:Count /v:DWORD:XY"));
         Assert.Null(Registry.CurrentUser.OpenSubKey(TestKey));
      }

      [Fact]
      public void FailureEndsWithExitCodeTwo()
      {
         // A bare /p with no colon or value counts as a failure rather than a listed mistake.
         Assert.Equal(2, Run("/p"));
      }
   }
}
