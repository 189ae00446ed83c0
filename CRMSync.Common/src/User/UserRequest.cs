/*
 * Carries a user's id, login and Dbid with two change flags and a synchronization status for that
 * Dbid.
 */
using CRM.Entidades.entidades;

namespace CRMSync.Common.User
{
    public class UserRequest
    {
        public long IdUser { get; set; }

        public string LoginUser { get; set; }

        public long Dbid { get; set; }

        public bool MudarSenhaLogin { get; set; }

        public bool MudarEnviarBase { get; set; }

        public StatusSincronizacao StatusDbid { get; set; }
    }
}
