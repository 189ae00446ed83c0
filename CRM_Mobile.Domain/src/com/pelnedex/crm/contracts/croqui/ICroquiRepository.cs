/*
 * Declares storage for Croqui records, their CroquiPonto points and the CroquiGrade of an area,
 * without the generic IRepository base. Many members take table names as strings (tableCroqui,
 * tablePonto, table), so one implementation can serve more than one table pair. Callers must pass
 * matching names to related calls such as insertCroqui and insertCroquiPonto.
 */
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.croquigrade;
using com.pelnedex.crm.domain.croquiponto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.croqui
{
    public interface ICroquiRepository
    {
        bool deleteCroqui(string tableCroqui, string tablePonto, long idCroqui);

        bool deleteCroquiPonto(string tablePonto, long idPonto);

        bool deleteCroquiPontoPropriedade(List<long> pontosPropriedade);

        /// <summary>
        /// idCroqui defaults to null, so callers may omit it. The method returns a nullable long.
        /// </summary>
        long? insertCroqui(string tableCroqui, string descricao, long? idParceiro, long idUsuario, long? idCroqui = null);

        /// <summary>
        /// ordem is a decimal; findOrdem also returns a decimal for a table, field and id.
        /// </summary>
        long? insertCroquiPonto(string tableCroqui, string tablePonto, string latitude, string longitude, string altitude, long idCroqui, decimal ordem, bool pontoInicio, string descricao);

        long? insertCroquiGrade(long idCroquiArea, double rotacao, int deslocamentoGradeX, int deslocamentoGradeY, int largura, int altura);

        void updateCroqui(string tableCroqui, long? idParceiro, long idCroqui);

        void updateCroquiPontoDescricao(string tableCroqui, string descricao, List<long> idsPonto);

        void updateCroquiGrade(long idCroquiGrade, double rotacao, int deslocamentoGradeX, int deslocamentoGradeY, int largura, int altura);

        /// <summary>
        /// This is a Task-based and paged lookup. When omitted, startRowIndex is 0 and maximumRows
        /// is 50.
        /// </summary>
        Task<List<Croqui>> findCroquiArea(long? idParceiro, System.DateTime? data, int startRowIndex = 0, int maximumRows = 50);

        List<Croqui> findCroquiAcesso(long? idParceiro, System.DateTime? data);

        /// <summary>
        /// idsCroqui is a single string rather than a list of ids. order defaults to null.
        /// </summary>
        List<CroquiPonto> findCroquiPonto(string tableCroqui, string tableCroquiPonto, string idsCroqui, string order = null);

        List<Croqui> findPontosAreaERotaPropriedade(long idPropriedade);

        decimal findOrdem(string table, string field, long id);

        /// <summary>
        /// Takes the same table, field and id triple as findOrdem.
        /// </summary>
        CroquiPonto findUltimoPonto(string table, string field, long id);

        CroquiGrade findCroquiGrade(long idCroquiArea);

        Task<List<CroquiPonto>> findCroquiAreaPontoCentralAsync(string strIdsCroqui);
        bool atualizarDataCroqui(long idVinculoImobiliario, bool reŒmover = false);
        List<CroquiPonto> findCroquiPontoDoPlanoCultivo(long value);
        bool deleteCroquiPontoFlorestal(List<long> list);
    }
}
