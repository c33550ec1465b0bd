/*
 * Starts the application. It finds a model file from the first argument, the saved ModelPath
 * setting or a file dialog, loads it and runs RunForm on the result. Load saves the model's full
 * path to the settings, builds the TASystem and parses the global declaration and each template's
 * declaration with the ANTLR parser.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TASysTest.Properties;

namespace TASysTest
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // A cancelled file dialog ends the program.
            var path = args.Length > 0 ? args[0] : Settings.Default.ModelPath;
            if (!File.Exists(path))
            {
                var ofd = new OpenFileDialog { Filter = @"*.xml|*.xml" };
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;
                path = ofd.FileName;
            }
            TASystem system;
            try
            {
                system = Load(path);
            }
            catch (NotSupportedException ex)
            {
                // Only NotSupportedException is shown to the user; other exceptions from loading
                // propagate out of Main.
                MessageBox.Show(ex.Message, @"TASysTest");
                return;
            }
            Application.Run(new RunForm(system));
        }

        /// <summary>
        /// Loads the model and parses the global and the templates' declarations.
        /// </summary>
        public static TASystem Load(string path)
        {
            // Saved before the model loads, so a file that then fails to load is still the one the
            // next start opens.
            Settings.Default.ModelPath = Path.GetFullPath(path);
            Settings.Default.Save();
            var system = new TASystem(path);
            Lists.globalDeclaration = ParseDeclaration(system.Declaration);
            foreach (var template in system.Templates)
                template.declaration = ParseDeclaration(template.Declaration);
            return system;
        }

        private static Declaration ParseDeclaration(string text)
        {
            var parser = new uppaal_CParser(new Antlr4.Runtime.CommonTokenStream(new uppaal_CLexer(new Antlr4.Runtime.AntlrInputStream(text ?? string.Empty))));
            var listener = new Uppaal_CListener();
            // Read after the listener is made and before the walk, then returned, so the parse
            // results reach the caller only through what the listener writes into that object.
            var declaration = Lists.declaration;
            Antlr4.Runtime.Tree.ParseTreeWalker.Default.Walk(listener, parser.compilationUnit());
            return declaration;
        }
    }
}
