// Stand-in for SRDebugger's property-changed delegate, which SROptions raises for the debug panel.
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
