/*
 * Extends SimpleResult with the user entity, an integer EnviarBaseDados value and a
 * ValidarBaseDados flag.
 */
using CRM.Entidades.entidades;
using CRMSync.Common.Models;

namespace CRMSync.Common.User
{
    public class UserResponse : SimpleResult
    {
        public Usuario Usuario { get; set; }

        public int EnviarBaseDados { get; set; }

        public bool ValidarBaseDados { get; set; }
    }
}
