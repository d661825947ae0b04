/*
 * Checks FilterHandler: LoadText takes a list of banned words and Filter reports whether a name
 * contains one. The dictionary is static and shared, so each test uses first letters the others do
 * not.
 */
using FilterWord;
using Xunit;

namespace Tests
{
    // The banned-word dictionary is static: each test loads words with first letters of its own.
    public class FilterWordTests
    {
        [Fact]
        public void NicknameCheckFindsBannedWordsAndPassesOthers()
        {
            // Words split on both 、 and commas.
            FilterHandler.LoadText("坏人、fo,烂");
            Assert.True(FilterHandler.Filter("大坏人来了"));
            // Full-width letters still match "fo", and a separator between the letters does too.
            Assert.True(FilterHandler.Filter("ＦＯ"));
            Assert.True(FilterHandler.Filter("f.o"));
            Assert.True(FilterHandler.Filter("烂"));
            Assert.False(FilterHandler.Filter("好人"));
            Assert.False(FilterHandler.Filter("fx"));
        }

        [Fact]
        public void BannedWordFollowedBySeparatorsAtTheEndIsFound()
        {
            FilterHandler.LoadText("qz");
            Assert.True(FilterHandler.Filter("qz!"));
            Assert.True(FilterHandler.Filter("aqz .."));
        }

        [Fact]
        public void ShortBannedWordInsideALongerOneIsFound()
        {
            FilterHandler.LoadText("jk、jkl、mn、mnop、rs、r、t、tu");
            Assert.True(FilterHandler.Filter("jkd"));
            Assert.True(FilterHandler.Filter("jkl"));
            Assert.True(FilterHandler.Filter("mnox"));
            // The same letters in another order match nothing.
            Assert.False(FilterHandler.Filter("jlk"));
            Assert.True(FilterHandler.Filter("r"));
            Assert.True(FilterHandler.Filter("at"));
        }
    }
}
