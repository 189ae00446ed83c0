using System;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The user logging in has no branch linked to him, so no session branch can be chosen.
    /// </summary>
    public class UsuarioSemFilialVinculadaException : Exception
    {
        public long IDUsuario { get; }

        public UsuarioSemFilialVinculadaException(long IDUsuario)
            : base("Usuário sem filial vinculada.")
        {
            this.IDUsuario = IDUsuario;
        }
    }
}
