/*
 * Declares a click handler delegate taking a sender object and event arguments.
 */
using System;

internal delegate void ClickEventDel(object sender, EventArgs e);
