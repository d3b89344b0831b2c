// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary): CreateShortcut gives a
// shortcut whose Save writes a shell link (.lnk) file with the values set on it.
namespace IWshRuntimeLibrary
{
    using System;
    using System.IO;
    using System.Text;

    public interface IWshShortcut
    {
        string FullName { get; }

        string TargetPath { get; set; }

        string Arguments { get; set; }

        string Description { get; set; }

        string WorkingDirectory { get; set; }

        string IconLocation { get; set; }

        int WindowStyle { get; set; }

        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
            WindowStyle = 1;
        }

        public string FullName { get; private set; }

        public string TargetPath { get; set; }

        public string Arguments { get; set; }

        public string Description { get; set; }

        public string WorkingDirectory { get; set; }

        /// <summary>
        /// "path,index"
        /// </summary>
        public string IconLocation { get; set; }

        public int WindowStyle { get; set; }

        /// <summary>
        /// Writes the link in the shell link binary format: the header, the strings, and the
        /// target as an environment-variable block so no item id list is needed.
        /// </summary>
        public void Save()
        {
            string iconPath = IconLocation ?? string.Empty;
            int iconIndex = 0;
            int comma = iconPath.LastIndexOf(',');
            if (comma >= 0 && int.TryParse(iconPath.Substring(comma + 1), out iconIndex))
            {
                iconPath = iconPath.Substring(0, comma);
            }

            const int HasName = 0x4, HasWorkingDir = 0x10, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80, HasExpString = 0x200;
            using (BinaryWriter writer = new BinaryWriter(File.Create(FullName)))
            {
                writer.Write(0x4C);
                writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                writer.Write(HasName | HasWorkingDir | HasArguments | HasIconLocation | IsUnicode | HasExpString);
                writer.Write(0);
                writer.Write(new byte[24]);
                writer.Write(0);
                writer.Write(iconIndex);
                writer.Write(WindowStyle);
                writer.Write(new byte[12]);
                foreach (string text in new[] { Description, WorkingDirectory, Arguments, iconPath })
                {
                    string value = text ?? string.Empty;
                    writer.Write((ushort)value.Length);
                    writer.Write(Encoding.Unicode.GetBytes(value));
                }
                writer.Write(0x314);
                writer.Write(unchecked((int)0xA0000001));
                writer.Write(Fixed(Encoding.Default.GetBytes(TargetPath ?? string.Empty), 260));
                writer.Write(Fixed(Encoding.Unicode.GetBytes(TargetPath ?? string.Empty), 520));
                writer.Write(0);
            }
        }

        private static byte[] Fixed(byte[] text, int size)
        {
            byte[] field = new byte[size];
            Array.Copy(text, field, Math.Min(text.Length, size - 2));
            return field;
        }
    }
}
