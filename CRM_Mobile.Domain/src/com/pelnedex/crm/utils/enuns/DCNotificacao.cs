/*
 * Each member is a distinct bit, so members combine with |; for example, GPS | Log is 20. No
 * member is defined for 0.
 */
using System;

namespace com.pelnedex.crm.utils.enuns
{
    [Flags]
    public enum DCNotificacao
    {
        Generico = 1,
        LocalizacaoAtivar = 2,
        GPS = 4,
        EXCEPTION = 8,
        Log = 16,
        Push = 32,
        erro = 64,
    }
}
