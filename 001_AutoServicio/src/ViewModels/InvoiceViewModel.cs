/*
 * Holds the bills of a billing account and, when one is tapped, shows a loading popup, asks
 * CustomerData whether the bill's file record exists, and then either opens a PDF download address
 * on the device or shows a notice. The address joins the configured base URL with the file record
 * id and the bill's month and year. A separate routine starts a transfer through the download
 * manager plugin and polls its status on a worker thread until IsDownloading reports that it has
 * stopped.
 */
using AutoServicio.Helpers;
using AutoServicio.Models;
using AutoServicio.Services;
using AutoServicio.Views;
using GalaSoft.MvvmLight.Command;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace AutoServicio.ViewModels
{
    public class InvoiceViewModel : BaseViewModel
    {
        #region Services
        ApiService apiService;
        #endregion

        #region Attributes
        bool isDownloading = true;
        /// <summary>
        /// Backing field for SelectItemBill, cleared after each non-null assignment.
        /// </summary>
        BillsViewModels selectItemBill;
        public ObservableCollection<BillsViewModels> billsList;
        #endregion

        #region Properties
        public ObservableCollection<BillsViewModels> BillsList
        {
            get { return billsList; }
            set { SetValue(ref billsList, value); }
        }

        public BillsViewModels SelectItemBill
        {
            get { return selectItemBill; }
            set
            {
                // SetValue stores the value and notifies first. A non-null value is then wiped
                // from the backing field without another notification, so later reads of the
                // property return null.
                SetValue(ref selectItemBill, value);
                if (selectItemBill == null) return;
                else selectItemBill = null;
            }
        }
        #endregion

        #region Command

        public ICommand FileRecordCommand
        {
            get { return new RelayCommand(FileRecord); }
        }
        private async void FileRecord()
        {
        }

        public ICommand ItemClickCommand
        {
            get
            {
                return new Command((item) =>
                {
                    // The command parameter is cast with as, so a parameter that is not a
                    // BillsViewModels reaches PrepareInvoiceDownload as null.
                    var billsView = item as BillsViewModels;
                    PrepareInvoiceDownload(billsView);
                });
            }
        }

        private async void PrepareInvoiceDownload(BillsViewModels billsView)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            // A bill with no FileRecordId is checked, and would be requested, as -1.
            var filerecord = billsView.FileRecordId ?? -1;

            if (await CustomerData.VerifyFileRecord(filerecord))
            {
                // MMyyyy gives two month digits followed by four year digits, so a July bill
                // yields "07" and then its year. This is sent as the FileName query value.
                string limitName = billsView.BillDate.ToString("MMyyyy");

               Device.OpenUri(new Uri(new ConfigurationApp().UrlBase + "api/billingaccount-download-pdfMobile?"+ $"FileRecordId={filerecord}&FileName={limitName}"));
                // The loading popup stays up until the URI has been handed to the device.
                await PopupNavigation.PopAllAsync();
            }
            else
            {
                await PopupNavigation.PopAllAsync();
                await Application.Current.MainPage.DisplayAlert("Aviso", "No existe, archivo", "Aceptar");
            }
        }

        #endregion

        #region Contructores
        public InvoiceViewModel()
        {
            apiService = new ApiService();
            // Copies the Bills of the billing account currently selected on the shared
            // MainViewModel instance. Because it is copied at construction, later changes to that
            // account's list do not appear here.
            BillsList = new ObservableCollection<BillsViewModels>(MainViewModel.GetInstance().MenuTop.BillingAccountSelect.Bills);
            CrossDownloadManager.Current.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
            };
        }

        public InvoiceViewModel(List<BillsViewModels> listbills)
        {
            // This overload leaves apiService unassigned.
            BillsList = new ObservableCollection<BillsViewModels>(listbills);
        }
        #endregion

        #region Metodos
        private async void DownloadFile(string url, string filename)
        {
            // Task.Yield lets the caller resume before any download work begins.
            await Task.Yield();


            var dictionaryFilename = new Dictionary<string, string>();
            // The download manager receives the file name with a .pdf suffix under the "filename"
            // key.
            dictionaryFilename.Add("filename", $"{filename}.pdf");

            isDownloading = true;
            // Polling runs on a thread-pool thread so the wait does not block the UI thread. It
            // spins with no delay until the status leaves the active states.
            await Task.Run(() =>
             {
                 IDownloadManager downloadManager = Plugin.DownloadManager.CrossDownloadManager.Current;

                 IDownloadFile file = downloadManager.CreateDownloadFile(url, dictionaryFilename);
                 downloadManager.Start(file, true);

                 while (isDownloading)
                    isDownloading = IsDownloading(file);
                 // Only COMPLETED gives false here. CANCELED, FAILED or a null file leave the flag
                 // true, which leads to the failure alert.
                 isDownloading = file?.Status != DownloadFileStatus.COMPLETED;
             });

            // isDownloading is set true before each download, and after the loop it stays true
            // unless the file completed.
            if (!isDownloading)
                Device.OpenUri(new Uri(url));
            else
                await Application.Current.MainPage.DisplayAlert("Estatus de la descarga", "Archivo no se pudo descargar", "OK");
        }

        /// <summary>
        /// Maps a status to whether polling should continue. INITIALIZED, PENDING, RUNNING and
        /// PAUSED continue it, so a paused transfer keeps the loop spinning. A null file, the
        /// terminal states and any unlisted value stop it.
        /// </summary>
        private bool IsDownloading(IDownloadFile file)
        {
            if (file == null) return false;

            switch (file.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
                default:
                    return false;
            }
        }
        #endregion
    }
}
