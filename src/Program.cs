/*
 * Lets the user pick one file through a standard open dialog and reports the choice. The first
 * argument selects an image filter for "banner" or "image", and a video filter for anything else
 * or when it is absent. An invisible topmost owner form keeps the dialog above other windows. On a
 * confirmed pick, the path goes to a text file beside the executable and to standard output. Any
 * exception is written to an error file instead.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        try
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            // The lowercased argument also names the result file, so "Banner" gives
            // chosen_banner_result.txt.
            string mode = args.Length > 0 ? args[0].ToLower() : "video";
            
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.AutoUpgradeEnabled = true;
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = false;
                dlg.RestoreDirectory = true;
                
                if (mode == "banner" || mode == "image")
                {
                    dlg.Title = "Selecione o Banner da Loja - Brightwave Studio Live Shopee";
                    dlg.Filter = "Imagens (*.png;*.jpg;*.jpeg;*.webp)|*.png;*.jpg;*.jpeg;*.webp|Todos os Arquivos (*.*)|*.*";
                }
                else
                {
                    dlg.Title = "Selecione o Vídeo da Transmissão - Brightwave Studio Live Shopee";
                    dlg.Filter = "Todos os Vídeos (*.mp4;*.mov;*.mkv;*.avi;*.webm;*.flv;*.ts;*.m4v)|*.mp4;*.mov;*.mkv;*.avi;*.webm;*.flv;*.ts;*.m4v|Todos os Arquivos (*.*)|*.*";
                }
                
                string initialDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                // The start folder is set only when Downloads exists; otherwise the dialog chooses
                // its own.
                if (Directory.Exists(initialDir))
                {
                    dlg.InitialDirectory = initialDir;
                }
                
                // The 1x1 zero-opacity form is shown and activated before ShowDialog so that the
                // dialog it owns opens above other windows.
                using (Form topForm = new Form())
                {
                    topForm.TopMost = true;
                    topForm.StartPosition = FormStartPosition.CenterScreen;
                    topForm.ShowInTaskbar = false;
                    topForm.Opacity = 0;
                    topForm.Size = new Size(1, 1);
                    topForm.Show();
                    topForm.Activate();
                    topForm.BringToFront();
                    
                    DialogResult result = dlg.ShowDialog(topForm);
                    topForm.Close();
                    
                    if (result == DialogResult.OK && !string.IsNullOrEmpty(dlg.FileName))
                    {
                        // Save result next to the executable
                        string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        string resultFile = Path.Combine(exeDir, "chosen_" + mode + "_result.txt");
                        // The full path is written twice, followed by the bare file name, each on
                        // its own line.
                        File.WriteAllText(resultFile, dlg.FileName + "\n" + dlg.FileName + "\n" + Path.GetFileName(dlg.FileName), Encoding.UTF8);
                        
                        // Write adds no trailing newline to the path; on cancel nothing is printed
                        // and no file is written.
                        Console.Out.Write(dlg.FileName);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Each failure overwrites the previous error file, and an exception thrown here is not
            // caught.
            File.WriteAllText(Path.Combine(exeDir, "picker_error.txt"), ex.ToString(), Encoding.UTF8);
        }
    }
}
