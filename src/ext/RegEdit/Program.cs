using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GalvaBex
{
   static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      static void Main(string[] args)
      {
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);

         int exitCode = 0;
         string title = "Contoso Tools BV - Registry Editor";
         RegEditArgs ra = new RegEditArgs();
         RegistryKey rkw = null;

         try
         {
            ra.SetArguments(args);

            if (ra.Exceptions.Count > 0)
            {
               if (!ra.Silent)
               {
                  string messageText = "";
                  foreach (string e in ra.Exceptions)
                     messageText += string.Format("- {0}\r\n", e);

                  MessageBox.Show(messageText, title);
               }

               exitCode = 1;
            }
            else
            {
               // Exit codes are 0 for success, 1 when argument errors were collected and 2 when an
               // exception was thrown. Without /p, Hive stays null, so this call throws and ends
               // in code 2.
               rkw = ra.Hive.CreateSubKey(ra.HivePath);

               // Without /k only the key path is created and no value is written. An int Value is
               // written as a DWORD and a string as a plain string value.
               if (!string.IsNullOrEmpty(ra.Key))
                  rkw.SetValue(ra.Key, ra.Value);

               rkw.Close();
            }
         }
         catch (Exception e)
         {
            if (!ra.Silent)
               MessageBox.Show(e.Message, title);

            exitCode = 2;
         }

         Environment.Exit(exitCode);
      }
   }

   //
   // RegEditArgs class
   //

   class RegEditArgs
   {
      private string path;

      public RegEditArgs()
      {
         Init();
      }

      // This constructor processes the given arguments directly.
      public RegEditArgs(string[] args)
      {
         SetArguments(args);
      }

      // Init expects nothing and returns nothing. It sets all structure properties
      // to their initial (default) values.
      private void Init()
      {
         Hive = null;
         HivePath = string.Empty;
         path = string.Empty;
         Key = string.Empty;
         Silent = false;
         Value = string.Empty;
         Exceptions = new List<string>();
      }

      // SetArguments accepts the arguments as passed by the operating system. It loops
      // through all arguments and processes them one at a time. The format of each
      // argument is '<cmd in lowercase><':'><arg>'.
      public void SetArguments(string[] args)
      {
         // Resets all state, so calling this twice does not mix the two argument sets.
         Init();

         foreach(string arg in args)
         {
            // The split is limited to two parts so the value may contain colons. For example,
            // "/v:DWORD:1F" gives "/v" and "DWORD:1F".
            string[] argparts = arg.Split(new char[] { ':' }, 2);
            string cmd = argparts[0];
            string val = (argparts.Length == 2 ? FixArgString(argparts[1]) : string.Empty);

            // Commands are matched case-sensitively, and unknown commands are ignored without an
            // error.
            switch(cmd)
            {
               case "/k":
                  if (string.IsNullOrEmpty(val))
                     Exceptions.Add("Invalid or missing registry key: <null>");
                  else
                     Key = argparts[1];

                  break;

               case "/p":
                  Path = argparts[1];
                  break;

               case "/s":
                  Silent = true;
                  break;

               case "/v":
                  string[] valueParts = val.Split(new char[] { ':' }, 2);

                  // The DWORD prefix is matched in any case, and the rest is read as hex. For
                  // example, "dword:1F" stores 31 and "DWORD:FFFFFFFF" stores -1. More than 32
                  // bits, or a non-hex digit, is recorded as an error instead of being thrown.
                  if (valueParts.Length == 2 && valueParts[0].ToUpperInvariant() == "DWORD")
                  {
                     try
                     {
                        Value = Convert.ToInt32(valueParts[1], 16);
                     }
                     catch (Exception)
                     {
                        Exceptions.Add("Invalid DWORD value: " + val);
                     }
                  }
                  else
                  {
                     Value = val;
                  }
                  break;
            }  
         }
      }

      // FixArgString accepts a string and returns that same string with any preceeding and
      // trailing quotation marks removed.
      private string FixArgString(string arg)
      {
         string res = arg;

         if (!object.Equals(arg, null))
            if (arg.StartsWith("\"") && arg.EndsWith("\""))
               res = arg.Substring(1, arg.Length - 2);

         return res;
      }

      //
      // Structure properties
      //

      // The Hive property is readonly and can be used to define the registry hive to
      // read from or write to. It is meant to be populated by the Path property.
      public RegistryKey Hive { get; internal set; }

      // The Key property is used to manipulate a registry key.
      public string Key { get; set; }
      

      // The Path property is used to set the registry key path or 'hive' to work with.
      // For example: "HKLM\Software\Vendor\Product\11".
      public string Path
      {
         get
         {
            return path;
         }

         set
         {
            // Reset some properties.
            Hive = null;
            // Clearing the parsed state first means an unrecognised hive leaves Hive null rather
            // than keeping one from an earlier /p. The last /p wins, but errors from earlier ones
            // remain.
            HivePath = string.Empty;

            // Store the path.
            path = value;

            // Parse the path.
            string HiveName = path.Split(new char[] { '\\' })[0].ToUpperInvariant();

            // Hive names are compared in upper case, so "hklm" and "HKEY_LOCAL_MACHINE" are both
            // accepted.
            switch (HiveName)
            {
               case "HKLM":
               case "HKEY_LOCAL_MACHINE":
                  Hive = Registry.LocalMachine;
                  break;

               case "HKCU":
               case "HKEY_CURRENT_USER":
                  Hive = Registry.CurrentUser;
                  break;

               case "HKCR":
               case "HKEY_CLASSES_ROOT":
                  Hive = Registry.ClassesRoot;
                  break;

               case "HKU":
               case "HKEY_USERS":
                  Hive = Registry.Users;
                  break;

               case "HKCC":
               case "HKEY_CURRENT_CONFIG":
                  Hive = Registry.CurrentConfig;
                  break;

               default:
                  Exceptions.Add("Invalid or missing registry hive: " + (string.IsNullOrEmpty(HiveName) ? "<null>" : HiveName));
                  break;
            }
            
            // Strip the first bit to make sure the state is setup correctly.
            HivePath = String.Join("\\", path.Split(new char[] { '\\' }).Skip(1));
         }
      }

      // The HivePath property holds the 'key path' of the hive. This property should not
      // be set from the command line. Use the Path property for this.
      public string HivePath { get; internal set; }

      // The Value property can be used to define the value for the key we are manipulating.
      // This property does not have a specific type to work with and expects non-empty
      // strings or int32 values, for the time being.
      public object Value { get; set; }

      // The Silent property can be used to disable MessageBoxes.
      public bool Silent { get; set; }

      // The Exceptions property returns all registered exceptions, which are very minimal
      // and primitive at this time.
      public List<string> Exceptions { get; set; }
   }
}
