namespace IxroVex {
    
    
    /// <summary>
    /// Copies text, URL and logo from the label once, at construction; later changes to the label
    /// are not reflected.
    /// </summary>
    public class BreadcrumbItem {
        
        private jData.broadcast.Label jLabel;
        
        private System.Action<BreadcrumbItem> actionOnClicked;
        
        public BreadcrumbItem(jData.broadcast.Label label, System.Action<BreadcrumbItem> clicked) {
            this.actionOnClicked = clicked;
            this.jLabel = label;
            this.DisplayText = this.jLabel.text;
            this.NavigationUrl = ((jData.ListItem)this.jLabel).navigationURL;
            this.Logo = new IxroVex.Utils.CachedServerImage(this.jLabel.logo);
            // Defaults to showing the arrow; callers can turn it off.
            ShowArrowAfterBreadcrumb = true;
        }
        
        public string DisplayText { get; private set; }
        public string NavigationUrl { get; private set; }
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
