using UnityEngine;
using System;

/// <summary>
/// Opens outside apps: a mail client with a prefilled feedback subject, and the store page for
/// rating.
/// </summary>
public static class SocialManager  {
    public static void ComposeFeedback(){
        string email = "contact@studio.example";
        string subject = "[Feedback] Own Kingdom ";
        
        subject+= "Android";
        
        // Escaping keeps spaces and brackets intact inside the mailto query.
        subject = System.Uri.EscapeDataString(subject);
        string mailtoUrl = "mailto:" + email + "?subject=" + subject;
        Application.OpenURL(mailtoUrl);
    }
    public static void RateApp(){
        Application.OpenURL("market://details?id=com.BelraLin.OwnKingdom");
    }
}
