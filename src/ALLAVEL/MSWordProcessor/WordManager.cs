/*
 * Drives a word processor through COM automation, either to turn a document into a mail item or to
 * show the user a new document based on a file. Every public operation first checks license
 * activation and, if that fails, returns null or simply returns. The two mail methods keep the
 * processor they start in wordInstance, and Dispose later quits it through CleanUp.
 * CreateDocumentFromExistingFile keeps its processor local and leaves it running.
 */
namespace ALLAVEL.MSWordProcessor
{
    using Microsoft.Office.Interop.Word;
    using Shared.Licensing;
    using System;
    using System.Runtime.CompilerServices;
    using Outlook = Microsoft.Office.Interop.Outlook;

    public partial class WordManager : IDisposable
    {
        /// <summary>
        /// Holds only the processor started most recently: each mail call assigns a new instance
        /// over it, and CleanUp quits just that one.
        /// </summary>
        private Application wordInstance;
        /// <summary>
        /// Set by the first Dispose call, so any later call skips CleanUp.
        /// </summary>
        private bool DisposedValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordManager()
        {
            InitializeInstance(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CreateMailItemFromTemplate(string templatePath)
        {
            if (!QLicenseManager.GetInstance.IsLicenseActivated())
            {
                return null;
            }
            this.wordInstance = (Application) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("I;<99>~?")));
            Document document = this.wordInstance.Documents.Open(templatePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Copy the mail item while the document is still open, so the caller's item outlives the
            // close. The processor instance stays in wordInstance and is quit only by Dispose.
            object mailItem = ((Outlook.MailItem) document.MailEnvelope.Item).Copy();
            ((_Document) document).Close(Type.Missing, Type.Missing, Type.Missing);
            return mailItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanUp()
        {
            try
            {
                // Quit is skipped when no mail method has run. If Quit throws, the empty catch
                // also skips clearing the field, yet Dispose still marks the object as disposed.
                if (this.wordInstance != null)
                {
                    ((_Application) this.wordInstance).Quit(Type.Missing, Type.Missing, Type.Missing);
                }
                this.wordInstance = null;
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateDocumentFromExistingFile(string fileName)
        {
            if (!QLicenseManager.GetInstance.IsLicenseActivated())
            {
                return;
            }
            Application application = null;
            try
            {
                // The processor is a local here and is never stored in wordInstance, so Dispose
                // does not quit it, and it stays open and active for the user.
                application = (Application) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("I;<99>~?")));
                // Documents.Add treats fileName as a template, so this creates a new document
                // based on the file instead of opening the file itself.
                application.Documents.Add(fileName, Type.Missing, Type.Missing, Type.Missing);
                application.Visible = true;
                ((_Application) application).Activate();
            }
            catch (Exception exception)
            {
                // If CreateInstance failed, application is still null and the Quit call throws;
                // the empty catch absorbs that, and the original exception is rethrown.
                try
                {
                    ((_Application) application).Quit(Type.Missing, Type.Missing, Type.Missing);
                    application = null;
                }
                catch
                {
                }
                throw exception;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is not read, so both call paths run the same cleanup.
            if (!this.DisposedValue)
            {
                this.CleanUp();
                this.DisposedValue = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetMailItemFromDoc(string filePath)
        {
            if (!QLicenseManager.GetInstance.IsLicenseActivated())
            {
                return null;
            }
            this.wordInstance = (Application) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("I;<99>~?")));
            Document document = this.wordInstance.Documents.Open(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            object copy = ((Outlook.MailItem) document.MailEnvelope.Item).Copy();
            ((_Document) document).Close(WdSaveOptions.wdDoNotSaveChanges, Type.Missing, Type.Missing);
            return copy;
        }
    }
}
