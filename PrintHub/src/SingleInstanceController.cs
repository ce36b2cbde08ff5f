namespace PrintHub
{
    using System;
    using System.Windows;
    using Microsoft.VisualBasic.ApplicationServices;

    /// <summary>
    /// This class controls the single instancing
    /// </summary>
    public class SingleInstanceController : WindowsFormsApplicationBase
    {
        /// <summary>
        /// The custom Application
        /// </summary>
        private App _application;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleInstanceController"/> class.
        /// </summary>
        public SingleInstanceController()
        {
            // With single instancing on, a second launch does not run its own app; the first
            // process gets OnStartupNextInstance instead.
            IsSingleInstance = true;
        }

        /// <summary>
        /// This gets the main window for bringing to the front.
        /// </summary>
        /// <returns>
        /// The <see cref="PrinterCollectionview"/>.
        /// </returns>
        public PrinterCollectionview GetMainWindow()
        {
            return (PrinterCollectionview)Application.Current.MainWindow;
        }

        /// <summary>
        /// Called when the Application starts up
        /// </summary>
        /// <param name="eventArgs">
        /// The event Args.
        /// </param>
        /// <returns>
        /// Whether this is the only instance running
        /// </returns>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            try
            {
                this._application = new App();
                // Run blocks until the WPF application shuts down, so OnStartup returns only after
                // the app has exited.
                this._application.Run();
            }
            catch (InvalidOperationException exception)
            {
                // An InvalidOperationException from creating or running App is logged rather than
                // rethrown, and startup still returns false.
                App.Trace.LogException(exception, false);
            }

            // Returning false stops the base class from starting its own Windows Forms message
            // loop; the WPF app has already run by this point.
            return false;
        }

        /// <summary>
        /// Called when the Application starts up with existing command line
        /// </summary>
        /// <param name="eventArgs">
        /// The event Args.
        /// </param>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            // Runs in the first process, where _application was set by OnStartup.
            this._application.Activate();
        }
    }
}
