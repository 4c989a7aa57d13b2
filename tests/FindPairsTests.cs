/*
 * Plays the pairs game on World's ready-made FindPairs scene. Four cards are dealt face down. A
 * mismatch turns back after about a second, and a match stays up and pays 4, saved through
 * ManagerUser. Clearing the last pair deals six cards. A second test checks that money stops at
 * ManagerMoney.MaximumMoney.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using FindPairs;

public class FindPairsTests : World
{
    static Card[] Dealt => Object.FindObjectsOfType<Card>();
    /// <summary>
    /// A card counts as face up while its picture renderer is enabled.
    /// </summary>
    static bool FaceUp(Card card) => card.picture.enabled;

    [Fact]
    public void Matching_cards_score_and_stay_up_different_ones_turn_back_and_the_last_pair_deals_the_next_level()
    {
        Controller game = Launch("3_FindPairs", FindPairs);
        Card[] cards = Dealt;
        Assert.Equal(4, cards.Length);
        Assert.DoesNotContain(cards, FaceUp);

        Card first = cards[0];
        Card other = cards.First(c => c.picture.sprite != first.picture.sprite);
        Click(first);
        Click(other);
        Assert.True(FaceUp(first) && FaceUp(other));
        Engine.Run(1.1f);
        Assert.False(FaceUp(first) || FaceUp(other));
        Assert.Equal("0", Money);

        Card pair = cards.Skip(1).First(c => c.picture.sprite == first.picture.sprite);
        Click(first);
        Click(pair);
        // A third click on a card already matched must not turn it back or undo the match.
        Click(first);
        Engine.Run(1);
        Assert.True(FaceUp(first) && FaceUp(pair));
        Assert.Equal("4", Money);
        Assert.Equal(4, ManagerUser.dataLoad().Money);

        // Clicking the face-down cards in any order completes the last pair, raising money to 8
        // and dealing the next level.
        foreach (Card card in cards.Where(c => !FaceUp(c)))
            Click(card);
        Engine.Run(1.5f);
        Assert.Equal(6, Dealt.Length);
        Assert.Equal("8", Money);
        Assert.Equal(9, PlayOut(game));
    }

    [Fact]
    public void Money_stops_at_the_maximum()
    {
        Controller game = Launch("3_FindPairs", FindPairs);
        // The cap is set after launch; the pair's 4 points are then clamped to 3, both on screen
        // and in saved data.
        ManagerMoney.MaximumMoney = 3;
        Card first = Dealt[0];
        Click(first);
        Click(Dealt.Skip(1).First(c => c.picture.sprite == first.picture.sprite));
        Engine.Run(1);
        Assert.Equal("3", Money);
        Assert.Equal(3, ManagerUser.dataLoad().Money);
    }
}
