using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The PDF of a signed checklist or audit, as the server makes it; sharing saves it in the
    /// media folder and hands it to the device's apps.
    /// </summary>
    public class ChecklistPdfViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private Stream pdfDocumentStream;
        private byte[] pdf;
        private string name;

        public ChecklistPdfViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            ShareCommand = new Command(async () => await ShareAsync());
        }

        public Stream PdfDocumentStream { get => pdfDocumentStream; private set => SetProperty(ref pdfDocumentStream, value); }

        public ICommand ShareCommand { get; }

        /// <param name="parameter">(kind, id): "checklists" or "audits", and its id</param>
        public override async Task Init(object parameter = null)
        {
            var (kind, id) = ((string, int))parameter;
            name = $"{kind}-{id}.pdf";
            try
            {
                pdf = await api.GetChecklistPdfAsync(kind, id);
                PdfDocumentStream = new MemoryStream(pdf);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        private async Task ShareAsync()
        {
            if (pdf == null)
                return;
            Directory.CreateDirectory(Settings.MediaFolder);
            var file = Path.Combine(Settings.MediaFolder, name);
            await File.WriteAllBytesAsync(file, pdf);
            Device.OpenUri(new Uri(file));
        }
    }
}
