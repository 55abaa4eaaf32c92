/*
 * Names three bank account kinds with explicit values from 1 to 3.
 */
namespace ePen.Models
{
    public enum AccountTypes
    {
        SalaryAccount = 1,
        CurrentAccount = 2,
        SavingsAccount = 3
    }
}
