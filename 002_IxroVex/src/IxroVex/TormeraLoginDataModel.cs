/*
 * Login state shared by the GUI through a single static instance that TormeraLogin updates.
 * Property setters raise change notifications, including for dependent read-only properties such
 * as SignInButtonState and Is_NOT_FbLogined, so bindings refresh when the underlying flags change.
 * Facebook state can only be changed through setFbLogin, which keeps the name, flag and temporary
 * marker consistent. createTemporaryCopyOfInstance gives a detached snapshot that can be changed
 * without affecting Instance.
 */
namespace IxroVex {
    
    
    public class TormeraLoginDataModel : ManagedInterfaces.BindableObject {
        
        /// <summary>
        /// Created once by the static constructor; the private constructor prevents other instances
        /// except copies made by this class.
        /// </summary>
        public static TormeraLoginDataModel Instance { get; private set; }
        
        static TormeraLoginDataModel() {
            TormeraLoginDataModel.Instance = new TormeraLoginDataModel();
        }
        
        private string loginedUsername;
        
        private string fbLoginedUsername;
        
        private bool isFbLogined;
        
        private bool isFbLoginTemporary;
        
        /// <summary>
        /// Starts as anonymous until TormeraLogin writes the real state.
        /// </summary>
        private bool isAnonymousLogin = true;
        
        private TormeraLoginDataModel() : 
                base() {
        }
        
        /// <summary>
        /// Copies all five values into a new object, so changes to the copy do not reach Instance.
        /// The copy is a snapshot and is not updated when Instance changes afterwards.
        /// </summary>
        public static TormeraLoginDataModel createTemporaryCopyOfInstance() {
            TormeraLoginDataModel copy = new TormeraLoginDataModel();
            copy.IsAnonymousLogin = Instance.IsAnonymousLogin;
            copy.LoginedUsername = Instance.LoginedUsername;
            copy.FbLoginUsername = Instance.FbLoginUsername;
            copy.IsFbLogined = Instance.IsFbLogined;
            copy.IsFbLoginTemporary = Instance.IsFbLoginTemporary;
            return copy;
        }
        
        public bool IsAnonymousLogin {
            get {
                return this.isAnonymousLogin;
            }
            set {
                // Also notifies SignInButtonState, because that value is derived from this flag.
                this.SetAndNotify(ref this.isAnonymousLogin, value, "IsAnonymousLogin", "SignInButtonState");
            }
        }
        
        /// <summary>
        /// Combines the StashPC flag with the login state into 0 to 3. For example, a StashPC with
        /// a named login gives 3, and a non-StashPC anonymous login gives 0.
        /// </summary>
        public int SignInButtonState {
            get {
                if (TormeraInfo.Instance.IsStashPC) {
                    if (IsAnonymousLogin) {
                        return 2;
                    }
                    else {
                        return 3;
                    }
                }
                else {
                    if (IsAnonymousLogin) {
                        return 0;
                    }
                    else {
                        return 1;
                    }
                }
            }
        }
        
        public string LoginedUsername {
            get {
                return this.loginedUsername;
            }
            set {
                this.SetAndNotify(ref this.loginedUsername, value, "LoginedUsername");
            }
        }
        
        public string FbLoginUsername {
            get {
                return this.fbLoginedUsername;
            }
            set {
                this.SetAndNotify(ref this.fbLoginedUsername, value, "FbLoginUsername");
            }
        }
        
        public bool IsFbLogined {
            get {
                return this.isFbLogined;
            }
            private set {
                // Also notifies Is_NOT_FbLogined, which is its negation.
                this.SetAndNotify(ref this.isFbLogined, value, "IsFbLogined", "Is_NOT_FbLogined");
            }
        }
        public bool Is_NOT_FbLogined {
            get {
                return !this.IsFbLogined;
            }
        }
        public bool IsFbLoginTemporary {
            get {
                return this.isFbLoginTemporary;
            }
            private set {
                // Raises no change notification, unlike the other setters.
                this.isFbLoginTemporary = value;
            }
        }
        
        /// <summary>
        /// A null or empty name clears all Facebook state and ignores isFbTemporary. A non-empty
        /// name sets the flag, the name and the temporary marker together.
        /// </summary>
        public void setFbLogin(string fbUsername, bool isFbTemporary) {
            if (string.IsNullOrEmpty(fbUsername)) {
                this.IsFbLogined = false;
                this.FbLoginUsername = string.Empty;
                this.IsFbLoginTemporary = false;
                return;
            }
            this.IsFbLogined = true;
            this.FbLoginUsername = fbUsername;
            this.IsFbLoginTemporary = isFbTemporary;
        }
    }
}
