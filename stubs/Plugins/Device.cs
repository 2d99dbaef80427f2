// Shared by the stand-ins below: the phone's folder (Essentials' app data folder) and the page that shows dialogs.
namespace Plugins
{
    public static class Device
    {
        public static string Folder
        {
            get
            {
                var dir = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // A dialog asked before the window shows a page (e.g. from App()) waits for it, as a phone shows it over the app.
        public static async Task<Page> PageAsync()
        {
            Page page;
            while ((page = Application.Current?.Windows.FirstOrDefault()?.Page) == null) await Task.Delay(20);
            return page;
        }

        // Asks the user for a line on the device (a prompt); null when cancelled.
        public static async Task<string> Ask(string title, string message) =>
            await (await PageAsync()).DisplayPromptAsync(title, message);

        // Files of the phone's folder named in a comma-separated answer.
        public static async Task<List<string>> AskFiles(string title)
        {
            var answer = await Ask(title, $"file name(s) in {Folder}, comma-separated");
            if (string.IsNullOrWhiteSpace(answer)) return null;
            return answer.Split(',').Select(f => Path.Combine(Folder, f.Trim())).Where(File.Exists).ToList();
        }
    }
}
