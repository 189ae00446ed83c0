using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaostatus;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaostatus
{
    /// <summary>
    /// The status history of service requests (SOLICITACAOSTATUS); the request points at its
    /// current status row.
    /// </summary>
    public class SolicitacaoStatusRepository : Repository
    {
        private static SolicitacaoStatusRepository _Instance;
        public static SolicitacaoStatusRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoStatusRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Records a new status of the request, by the current user now, and makes it the
        /// request's current status; both or neither are written.
        /// </summary>
        public bool Salvar(SolicitacaoStatus status)
        {
            if (status.IDSolicitacaoStatus <= 0)
                status.IDSolicitacaoStatus = DralaTra.getInstance().getNextID("SOLICITACAOSTATUS");
            if (status.IDUsuario <= 0)
                status.IDUsuario = MobileContext.Instance.getIdUsuario();
            if (status.DataHoraCadastro == default(DateTime))
                status.DataHoraCadastro = DateTime.Now;

            BeginTransaction();
            try
            {
                if (Insert("INSERT INTO SOLICITACAOSTATUS (IDSOLICITACAOSTATUS, IDSTATUSSOLICITACAO, IDSOLICITACAO, IDUSUARIO, DESCRICAO, DATAHORACADASTRO) VALUES (?, ?, ?, ?, ?, ?)",
                           new object[] { status.IDSolicitacaoStatus, status.IDStatusSolicitacao, status.IDSolicitacao, status.IDUsuario, status.Descricao, status.DataHoraCadastro }) != 1
                    || Execute("UPDATE SOLICITACAO SET IDSOLICITACAOSTATUS = ? WHERE IDSOLICITACAO = ?", status.IDSolicitacaoStatus, status.IDSolicitacao) != 1)
                {
                    Rollback();
                    return false;
                }
                Commit();
                return true;
            }
            catch (Exception ex)
            {
                Rollback();
                DCUtils.EnviaInsights(ex, "Salvar(SolicitacaoStatus status)", null, null);
                return false;
            }
        }

        /// <summary>The request's statuses in the order they were recorded (its history).</summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<SolicitacaoStatus>> GetSolicitacaoStatusPorSolicitacaoAsync(long IDSolicitacao)
        {
            return await SelectAsync<SolicitacaoStatus>(@"SELECT IDSOLICITACAOSTATUS, IDSTATUSSOLICITACAO, IDSOLICITACAO, IDUSUARIO, DESCRICAO, DATAHORACADASTRO
                                                            FROM SOLICITACAOSTATUS
                                                           WHERE IDSOLICITACAO = ?
                                                           ORDER BY DATAHORACADASTRO, IDSOLICITACAOSTATUS", new object[] { IDSolicitacao })
                   ?? new System.Collections.Generic.List<SolicitacaoStatus>();
        }
    }
}
