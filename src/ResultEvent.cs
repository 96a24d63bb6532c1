/*
 * Holds an object-to-int callback together with a boolean flag.
 */
using System;

public class ResultEvent
{
    public Func<object, int> @event;
    public bool onec;
}
