/*
 * Holds a fixed in-memory list of payment choices, each a PaymentMode with a display name, a group
 * name and a group priority. The list is written in code, not loaded, so adding, removing or
 * renaming a choice means editing the initializer. The entries fall into three groups, listed in
 * this order: priority 1 for the first two entries, priority 2 for the next two, and priority 3
 * for the remaining thirty-six.
 */
using System.Collections.Generic;

namespace DalvaRio.Models
{
    /// <summary>
    /// Each new instance builds its own list from the initializer, so changes made to one
    /// instance's list do not show up in another instance.
    /// </summary>
    public class PaymentRepository
    {
        /// <summary>
        /// The private setter stops other classes from replacing the list, but the List behind the
        /// IList still accepts Add and Remove from anyone holding the reference. Group name and
        /// priority are separate fields kept in step by hand: every entry in a group carries the
        /// same priority, so a new entry must copy both values. A new group given a priority
        /// already in use would share that number with an existing group. All forty names are
        /// unique, but nothing here enforces that, so a duplicate name would simply appear twice.
        /// </summary>
        public IList<PaymentMode> GetPayments { get; private set; } = new List<PaymentMode>()
        {
            new PaymentMode() { PaymentName = "Consulta Popular", PaymentGroupName = "Particulares", PaymentGroupPriority = 1},
            new PaymentMode() { PaymentName = "Consulta Particular/Reembolso", PaymentGroupName = "Particulares", PaymentGroupPriority = 1},
            new PaymentMode() { PaymentName = "Unimed Ribeirão Preto", PaymentGroupName = "Meus Convênios", PaymentGroupPriority = 2},
            new PaymentMode() { PaymentName = "São Francisco Saúde", PaymentGroupName = "Meus Convênios", PaymentGroupPriority = 2},
            new PaymentMode() { PaymentName = "Bradesco Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Amil Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Amr Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "GreenLine Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Classes Laboriosas", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Porto Seguro Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Biosaúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Santa Helena Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Med Tour Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Ameplan Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Ominit Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Caixa Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Nest Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Norte Dame", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Ameno Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Health Santaris", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Unimed Jundiaí Interclinicas", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "São Miguel Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Seguros Unimed", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Prevent Senior", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Unimed Guarulhos", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "One Health", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Plena Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Allianz Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Sul América Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Unimed Fesp", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Samed Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Central Unimed", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "São Cristovão Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Care Plux Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Blue Med Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Sompo Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Ana Costa Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Transmontano Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Unihosp Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
            new PaymentMode() { PaymentName = "Biovida Saúde", PaymentGroupName = "Todos Convênios", PaymentGroupPriority = 3},
        };
    }
}
