namespace IxroVex {
    
    
    /// <summary>
    /// Copies text, URL and logo from the label once, at construction; later changes to the label
    /// are not reflected. As part of a synchronized pinned category (PinnedCategory.content) only its
    /// text, URL and context are written.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class BreadcrumbItem {
        
        private jData.broadcast.Label jLabel;
        
        private System.Action<BreadcrumbItem> actionOnClicked;
        
        /// <summary>
        /// A breadcrumb read back from a synchronized pinned category.
        /// </summary>
        public BreadcrumbItem() {
        }
        
        public BreadcrumbItem(jData.broadcast.Label label, System.Action<BreadcrumbItem> clicked) {
            this.actionOnClicked = clicked;
            this.jLabel = label;
            this.DisplayText = this.jLabel.text;
            this.NavigationUrl = ((jData.ListItem)this.jLabel).navigationURL;
            this.context = this.NavigationUrl;
            this.Logo = new IxroVex.Utils.CachedServerImage(this.jLabel.logo);
            // Defaults to showing the arrow; callers can turn it off.
            ShowArrowAfterBreadcrumb = true;
        }
        
        [System.Runtime.Serialization.DataMember]
        public string DisplayText { get; private set; }
        [System.Runtime.Serialization.DataMember]
        public string NavigationUrl { get; private set; }
        /// <summary>
        /// Where the breadcrumb leads (its navigation URL); the MD5 of a pinned category's last
        /// context is the category's sync id.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string context { get; private set; }
        public SolneTor.CachedImageBase Logo { get; private set; }
        
        public bool ShowArrowAfterBreadcrumb { get; set; }
        
        public void OnClicked() {
            // Without a callback, a click does nothing.
            if ((null != this.actionOnClicked)) {
                this.actionOnClicked(this);
            }
        }
    }
}
