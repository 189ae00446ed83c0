using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Users of the hierarchy (USUARIOHIERARQUIA) on the device: each user's rows hold a domain
    /// [INICIODOMINIO, FINALDOMINIO]; the users whose domain holds it are above, those whose
    /// domain it holds are below.
    /// </summary>
    public class BuscaUsuariosDaHierarquiaBO
    {
        private readonly UsuarioDAO UsuarioDAO;

        public BuscaUsuariosDaHierarquiaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            UsuarioDAO = new UsuarioDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The user's own hierarchy rows, each with its domain bounds.
        /// </summary>
        public List<Usuario> BuscaUsuariosPrimeiroNivelHierarquiaAndroid(long IDUsuario)
        {
            return UsuarioDAO.BuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario) ?? new List<Usuario>();
        }

        /// <summary>
        /// The active users (other than IDUsuario) whose domain holds the given one.
        /// </summary>
        public List<Usuario> BuscaTodosUsuariosHierarquiaAndroid(long IDUsuario, decimal? InicioDominio, decimal? FinalDominio)
        {
            return UsuarioDAO.BuscaTodosUsuariosHierarquiaAndroid(IDUsuario, InicioDominio, FinalDominio) ?? new List<Usuario>();
        }

        /// <summary>
        /// The users above IDUsuario through any of its hierarchy rows, each once.
        /// </summary>
        public List<Usuario> BuscaUsuariosHierarquiaAndroid(long IDUsuario)
        {
            return BuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario)
                .SelectMany(u => BuscaTodosUsuariosHierarquiaAndroid(IDUsuario, u.Iniciodominio, u.Finaldominio))
                .GroupBy(u => u.IDUsuario).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// The active users within IDUsuario's domains (the user among them), each once.
        /// </summary>
        public List<Usuario> BuscaTodosUsuariosAbaixoHierarquiaAndroid(long IDUsuario)
        {
            return BuscaUsuariosPrimeiroNivelHierarquiaAndroid(IDUsuario)
                .SelectMany(u => UsuarioDAO.BuscaTodosUsuariosAbaixoHierarquiaAndroid(u.Iniciodominio, u.Finaldominio) ?? new List<Usuario>())
                .GroupBy(u => u.IDUsuario).Select(g => g.First()).ToList();
        }
    }
}
