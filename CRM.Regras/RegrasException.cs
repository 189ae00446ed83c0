using CRM.DAO;
using CRM.DAO.dao;
using System;

namespace CRM.Regras
{
    /// <summary>
    /// Unexpected exceptions of the rules: recorded in the device's error log (DCERROMAIL) that
    /// the sync sends.
    /// </summary>
    public static class RegrasException
    {
        public static void TratarException(Exception e)
        {
            if (e == null)
                return;
            new EmailDAO(null, DralaTraController.Instance).SalvarDCErroMail(DateTime.UtcNow.Ticks, "CRM.Regras", Contexto.Instance?.DataHoraAtual ?? DateTime.Now,
                e.Message, e.GetType().FullName, e.StackTrace);
        }
    }
}
