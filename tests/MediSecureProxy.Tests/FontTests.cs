/*
 * Checks that Helper.InstallFont copies the embedded barcode font byte for byte into the system
 * fonts folder and records it under the machine's Fonts registry key. It also checks that a second
 * call still reports success.
 */
using System;
using System.IO;
using System.Reflection;

using Microsoft.Win32;
using Xunit;

namespace MediSecureProxy.Tests
{
    public class FontTests
    {
        [Fact]
        public void FontIsCopiedAndRegisteredOnce()
        {
            string fonts = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            string font = Path.Combine(fonts, "IDAutomationHC39M.ttf");
            Directory.CreateDirectory(fonts);
            // Deleting the font first makes the first call take the copy path instead of finding
            // an existing file.
            File.Delete(font);

            Assert.True(Helper.InstallFont());
            MemoryStream resource = new MemoryStream();
            typeof(Helper).Assembly.GetManifestResourceStream("MediSecureProxy.MediSecureProxy.Resources.IDAutomationHC39M.ttf").CopyTo(resource);
            Assert.Equal(resource.ToArray(), File.ReadAllBytes(font));
            Assert.Equal("IDAutomationHC39M.ttf", Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts").GetValue("IDAutomationHC39M (TrueType)"));

            // A second copy would throw, since the copy does not overwrite.
            Assert.True(Helper.InstallFont());
        }
    }
}
