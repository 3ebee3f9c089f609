/*
 * Completion types for the asynchronous calls of the application service client. Each operation
 * has a handler delegate and an AsyncCompletedEventArgs subclass that carries the call's raw
 * result array. The code that completes a call builds these args through the internal constructor,
 * passing the results, any exception and the cancel flag, then raises the event with them. Reading
 * Result first rethrows a stored error or cancellation. It then casts the first array element to
 * the operation's return type: string for version, manifest and activation, int for installation
 * info, and bool for the two reports.
 */
namespace PeltaLin.ServiceClients.ApplicationServiceClient {
    using System;
    using System.ComponentModel;

    public delegate void GetUpdateVersionCompletedEventHandler(object sender, GetUpdateVersionCompletedEventArgs e);

    public partial class GetUpdateVersionCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// The results array as the call returned it; only element 0 is ever read.
        /// </summary>
        private object[] results;

        internal GetUpdateVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // RaiseExceptionIfNecessary throws InvalidOperationException when the call was
                // cancelled, and TargetInvocationException wrapping Error when it failed. In both
                // cases results is never read.
                this.RaiseExceptionIfNecessary();
                // A null element passes through this string cast as null.
                return ((string)(this.results[0]));
            }
        }
    }

    public delegate void GetUpdateManifestCompletedEventHandler(object sender, GetUpdateManifestCompletedEventArgs e);

    public partial class GetUpdateManifestCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal GetUpdateManifestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public delegate void UpdateInstallationInfoCompletedEventHandler(object sender, UpdateInstallationInfoCompletedEventArgs e);

    public partial class UpdateInstallationInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateInstallationInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                // This is an unbox, unlike the string casts. A null element throws
                // NullReferenceException, and an element of another type throws
                // InvalidCastException.
                return ((int)(this.results[0]));
            }
        }
    }

    public delegate void ReportUpdateSuccessCompletedEventHandler(object sender, ReportUpdateSuccessCompletedEventArgs e);

    public partial class ReportUpdateSuccessCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal ReportUpdateSuccessCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public delegate void ReportErrorCompletedEventHandler(object sender, ReportErrorCompletedEventArgs e);

    public partial class ReportErrorCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal ReportErrorCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public delegate void ActivateInstallationCompletedEventHandler(object sender, ActivateInstallationCompletedEventArgs e);

    public partial class ActivateInstallationCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;

        internal ActivateInstallationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
