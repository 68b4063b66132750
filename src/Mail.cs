/*
 * Plain data record for one mail message: time, type, sender, title, text, id, item strings, a url
 * and a read flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LZ4;
using Lean.Localization;
using Newtonsoft.Json;

public class Mail
{
    public DateTime time;
    public MailType type;
    public string senderId;
    public string senderName;
    public string title;
    public string message;
    public string id;
    public List<string> items;
    public string url;

    public bool read;
}
