/*
 * Holds a nested enum of five money-purchase option identifiers.
 */
using UnityEngine;

namespace CyraTo;

public class Enums
{
    public enum BuyMoney
    {
        buymoney_5,
        buymoney_10,
        buymoney_25,
        buymoney_50,
        buymoney_100
    }

}
