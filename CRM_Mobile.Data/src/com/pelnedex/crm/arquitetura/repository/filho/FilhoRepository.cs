/*
 * Stores FILHO rows that belong to a person record and reads them by that person's id or by their
 * own id. Salvar chooses between insert and update based on whether idFilho is 0. For a new row it
 * first takes an id from DralaTra.getInstance().getNextID("FILHO") and writes it back into the
 * object. Both save paths return true only when exactly one row was affected. Excluir deletes
 * through the base Delete by IDFILHO.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.filho;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.filho
{
    public partial class FilhoRepository : Repository<Filho>, contracts.IRepository<Filho>
    {
        private static FilhoRepository _Instance;
        public static FilhoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new FilhoRepository();

                return _Instance;
            }
        }

        public List<Filho> GetPorIDParceiro(long idPessoaFisica)
        {
            const string SQL = @"SELECT IDFILHO, 
                                          IDPESSOAFISICA, 
                                          NOME, 
                                          DATANASCIMENTO, 
                                          CPF, 
                                          RG, 
                                          ORGAOEXPEDIDOR 
                                     FROM FILHO 
                                    WHERE IDPESSOAFISICA = ?";

            // A single id is bound to the only placeholder, and the result lists every child of
            // that person.
            return Select<Filho>(SQL, idPessoaFisica, "");
        }

        public Filho GetPorID(long idFilho)
        {
            const string SQL = @"SELECT IDFILHO, 
                                          IDPESSOAFISICA, 
                                          NOME, 
                                          DATANASCIMENTO, 
                                          CPF, 
                                          RG, 
                                          ORGAOEXPEDIDOR 
                                     FROM FILHO 
                                    WHERE IDFILHO = ?";

            // FirstOrDefault returns null when no row has this id.
            return Select<Filho>(SQL, idFilho, string.Empty).FirstOrDefault();
        }

        public bool Salvar(Filho filho)
        {
            object[] parametros = null;
            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERACAO;

            // An idFilho of 0 marks a record that has not been stored yet. The id obtained here is
            // written into the caller's object before the insert runs.
            if (filho.idFilho == 0)
            {
                filho.idFilho = DralaTra.getInstance().getNextID("FILHO");
                tipoOperacao = DCTipoOperacao.NOVO;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.NOVO:
                    parametros = new object[]{
                        filho.idFilho, 
                        filho.idPessoafisica, 
                        filho.nome, 
                        filho.dataNascimento, 
                        filho.cpf,
                        filho.rg,
                        filho.orgaoExpedidor
                    };
                    // The return is true only when Insert reports exactly 1.
                    return Insert(@"INSERT 
                                      INTO FILHO (IDFILHO, 
                                                  IDPESSOAFISICA, 
                                                  NOME, 
                                                  DATANASCIMENTO, 
                                                  CPF, 
                                                  RG, 
                                                  ORGAOEXPEDIDOR)
                                    VALUES (?,?,?,?,?,?,?)", parametros, true, true) == 1;
                case DCTipoOperacao.ALTERACAO:
                    // idFilho goes last because it binds the WHERE placeholder that follows the
                    // six SET placeholders.
                    parametros = new object[]{
                        filho.idPessoafisica, 
                        filho.nome, 
                        filho.dataNascimento, 
                        filho.cpf,
                        filho.rg,
                        filho.orgaoExpedidor,
                        filho.idFilho
                    };
                    // An id that matches no row affects 0 rows, so the method returns false.
                    return Execute(@"UPDATE FILHO 
                                        SET IDPESSOAFISICA = ?,
                                            NOME = ?,
                                            DATANASCIMENTO = ?,
                                            CPF = ?,
                                            RG = ?,
                                            ORGAOEXPEDIDOR = ?
                                      WHERE IDFILHO = ?", parametros, true) == 1;
                default:
                    return false;

            }
        }

        public bool Excluir(long ID)
        {
            Delete("FILHO", "IDFILHO", ID, true);
            // The method returns true whatever Delete does, including when no row matched.
            return true;
        }
    }
}
