// Popups the flow only opens.
public class Popup_Rate : Popup { }

public class Popup_IAP : Popup { }

public class Popup_GameServices : Popup { }
