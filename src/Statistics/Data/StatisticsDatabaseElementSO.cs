/*
 * Shared abstract base that lets plain and exhaustible statistic definitions live in one database.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Statistics.Data
{
    public abstract class StatisticsDatabaseElementSO : DatabaseElementSO
    {
    }
}
