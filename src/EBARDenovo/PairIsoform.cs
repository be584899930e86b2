/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
namespace EBARDenovo {
internal class PairIsoform {
// Constructors
public PairIsoform() {}

}
}
