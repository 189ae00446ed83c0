/*
 * Inherits the generic IRepository operations typed on BemPatrimonial, and adds one unfiltered
 * read that returns the TipoBemPatrimonial list.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.tipobempatrimonial;
using com.pelnedex.crm.domain.tipodocumentocobranca;

namespace com.pelnedex.crm.contracts.tipobempatrimonial
{
    public interface ITipoBemPatrimonialRepository : IRepository<BemPatrimonial>
    {
        List<TipoBemPatrimonial> findTipoBemPatrimonial();
    }
}
