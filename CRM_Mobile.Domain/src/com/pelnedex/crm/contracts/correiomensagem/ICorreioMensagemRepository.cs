/*
 * Declares data access for CorreioMensagem records and their CorreioMensagemUsuario rows, on top
 * of the generic IRepository<CorreioMensagem>. The list lookups take a nullable DateTime. Inserts
 * return a nullable long id and deletes return an int. insertCorreioMensagemUsuario needs a
 * message id along with a user id.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.correiomensagem;
using com.pelnedex.crm.contracts;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.correiomensagem
{
    public interface ICorreioMensagemRepository : IRepository<CorreioMensagem>
    {
        CorreioMensagem findCorreioMensagem(long idCorreioMensagem);
        List<CorreioMensagem> findCorreioMensagemEntrada(DateTime? data);
        List<CorreioMensagem> findCorreioMensagemEnviadas(DateTime? data);
        List<CorreioMensagem> findCorreioMensagemSaida(DateTime? data);
        int deleteCorreioMensagem(long idCorreioMensagem);
        long? insertCorreioMensagem(string assunto, string mensagem);
        void updateCorreioMensagem(long idCorreioMensagem, string assunto, string mensagem, long? idTipoAtendimento, decimal copiaPorEmail);
        void updateCorreioMensagemUsuario(long idCorreioMensagemUsuario, DateTime dataHora);

        List<CorreioMensagemUsuario> findCorreioMensagemUsuario(long idCorreioMensagem);
        long? insertCorreioMensagemUsuario(long idCorreioMensagem, long idUsuario);
        int deleteCorreioMensagemUsuario(long idCorreioMensagemUsuario);

        List<CorreioMensagem> findCorreioMensagemEntradaNaoLida();
        /// <summary>
        /// This is the only Task-returning member, so callers must await it to get the int.
        /// </summary>
        Task<int> countCorreioMensagemEntradaNaoLida();

        /// <summary>
        /// This overload returns one CorreioMensagem and takes an optional user-row id. The
        /// one-argument findCorreioMensagemUsuario returns the list of user rows instead.
        /// </summary>
        CorreioMensagem findCorreioMensagemUsuario(long idCorreioMensagem, long? idCorreioMensagemUsuario);
    }
}
